using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

public class SenceLoadManager : MonoBehaviour
{
    public Fadepanel fadePanel;
    AssetReference currentSence;
    // The reference whose scene is loaded now; unloading through it also releases its handle.
    AssetReference loadedSence;

    public AssetReference menuSence;

    public AssetReference fightSence;

    public AssetReference readySence;

    public AudioClip fightAudio;
    
    [Header("广播")]
    public ObjectEventSO afterFightSenceLoadedEvent;
  
    public IntEventSO setGamePanelShowEvent;
    
    public ObjectEventSO PlayBGMEvent;
    
    public ObjectEventSO LoadMenuEvent;

    private void Start()
    {
      
        LoadMenu();
    }

    async Awaitable LoadSceneTask()
    {
        // 使用AsyncOperationHandle获取加载结果
        AsyncOperationHandle<SceneInstance> handle  =  currentSence.LoadSceneAsync(LoadSceneMode.Additive, true, 100);
        loadedSence = currentSence;
        await handle.Task;
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            fadePanel.FadeOut(.5f);
            // The loaded scene is made active, so objects made at run time go into it.
            SceneManager.SetActiveScene(handle.Result.Scene);
        }
    }

    async Awaitable UnloadSceneTask()
    {
        fadePanel.FadeIn(.5f);
        // The wait is slightly longer than the 0.5s fade, so the scene is hidden before it
        // unloads.
        await Awaitable.WaitForSecondsAsync(.55f);
        await loadedSence.UnLoadScene().Task;
    }
    

    /// <summary>
    /// 加载主菜单界面
    /// </summary>
    public async void LoadMenu()
    {
        // On the first call nothing is loaded yet, so no unload happens.
        if (currentSence!=null)
        {
            LoadMenuEvent.RaisEvent(null,this);
            await UnloadSceneTask();
        }

        currentSence = menuSence;
        await LoadSceneTask();
    }
    
    /// <summary>
    /// 加载战斗界面
    /// </summary>
    public async void OnLoadFightSenceEvent(object data)
    {
         // The target is set before the unload; UnloadSceneTask uses loadedSence, not
         // currentSence.
         currentSence = fightSence;
         await UnloadSceneTask();
         await LoadSceneTask();
         PlayBGMEvent.RaisEvent(fightAudio,this);
         // Raised only after the scene has loaded and become active, so the next game starts in
         // the fight scene.
         afterFightSenceLoadedEvent.RaisEvent(null,this);
    }

    public async void OnLoadReadySenceEvent(object obj)
    {
        await UnloadSceneTask();
        currentSence = readySence;
        await LoadSceneTask();
    }
}
