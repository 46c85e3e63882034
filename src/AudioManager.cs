/*
 * Plays clips received by event on two sources, one for music and one for effects. It also sets
 * each source's volume from a 0–100 amount.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
   public AudioSource BGMAudio;
   public AudioSource FXAudio;

   public void OnBGMAudioEvent(object obj)
    {
        AudioClip audio = obj as AudioClip;
        BGMAudio.clip = audio;
        BGMAudio.Play(); 
    }
    
    public void OnFXAudioEvent(object obj)
   {
       AudioClip audio = obj as AudioClip;
       FXAudio.clip = audio;
       FXAudio.Play(); 
   }

   public void OnChangeBGMAudioAmountEvent(int amount)
   {
       // An amount of 75 gives a volume of 0.75.
       BGMAudio.volume =amount/100.0f;
   }
   
   public void OnChangeFXAudioAmountEvent(int amount)
   {
       FXAudio.volume = amount / 100.0f;
   }
}
