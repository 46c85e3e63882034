/*
 * On Awake, loads the addressable persistent scene in Single mode, replacing open scenes and
 * releasing it on unload.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

public class Inti : MonoBehaviour
{
     public AssetReference persistent;
     private void Awake() {
          Addressables.LoadSceneAsync(persistent,UnityEngine.SceneManagement.LoadSceneMode.Single,true,100, UnityEngine.ResourceManagement.ResourceProviders.SceneReleaseMode.ReleaseSceneWhenSceneUnloaded);
     }
}
