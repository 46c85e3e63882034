/*
 * Fades a background image's alpha with DOTween, either to opaque or to transparent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Fadepanel : MonoBehaviour
{
    public Image background;
    
    public void FadeIn(float duration)
    {
        // Takes alpha to 1 over duration, covering the screen.
        background.DOFade(1, duration).SetEase(Ease.InQuad);
    }
    public void FadeOut(float duration)
    {
        background.DOFade(0, duration).SetEase(Ease.InQuad);
    }


}
