/*
 * Main-menu buttons that start the game, quit, open settings and play sounds, all through event
 * channels.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MenuPanel : MonoBehaviour
{
    public ObjectEventSO LoadFightSenceEvent;
    public ObjectEventSO LoadReadySenceEvent;
    public AudioClip MenuBGM;
    public AudioClip mouseMusic;
    public ObjectEventSO PlayBGMEvent;
    public ObjectEventSO FXBGMEvent;
    public IntEventSO SetSettingPanelEvent;

    private void OnEnable()
    {
        // Raised on every enable, so the menu music restarts each time the panel is shown.
        PlayBGMEvent.RaisEvent(MenuBGM, this);
    }
    public void StartGame()
    {
        // Carries no payload; only the event itself signals loading.
        LoadReadySenceEvent.RaisEvent(null, this);
    }
    public void ExitGame()
    {
        // Ignored inside the Unity editor.
        Application.Quit();
    }

    public void Setting()
    {
        SetSettingPanelEvent.RaisEvent(1, this);
    }

    public void PlayMouseEnterMusic() {
        FXBGMEvent.RaisEvent(mouseMusic,this);
    }

}
