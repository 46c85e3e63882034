/*
 * Settings panel that turns slider moves into volume events and fills the sliders from the
 * AudioManager's current levels. Sliders run 0 to 1, and the events carry whole percentages.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : MonoBehaviour
{
    public Slider BGMSlider;
    public Slider FXSlider;

    public IntEventSO BGMVolumeChangeEvent;
    public IntEventSO FXVolumeChangeEvent;
    public IntEventSO SetSettingPanelEvent;
    public AudioManager audioManager;

    public void changeBGMVolume(float volume)
    {
        // Truncates, so 0.756 becomes 75.
        BGMVolumeChangeEvent.RaisEvent((int)(volume * 100), this);
    }
    public void changeFXVolume(float volume)
    {
        FXVolumeChangeEvent.RaisEvent((int)(volume * 100), this);
    }

    public void setSetingpanel(int i)
    {
        // The int is passed through unchanged, so the meaning of each value is up to the listener.
        SetSettingPanelEvent.RaisEvent(i, this);
    }

    public void onSetBGMSliderVolume(float volue)
    {
        BGMSlider.value = volue;
    }
    public void onSetFXSliderVolume(float volue)
    {
        FXSlider.value = volue;
    }
    private void OnEnable()
    {
        // Reads both AudioSource volumes on each enable so the sliders match what is actually
        // playing.
        onSetBGMSliderVolume(audioManager.BGMAudio.volume);
        onSetFXSliderVolume(audioManager.FXAudio.volume);
    }

}
