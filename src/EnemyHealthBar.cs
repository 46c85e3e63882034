/*
 * Shows an enemy's health as an image fill, with a second image that follows it more slowly as a
 * trailing effect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class EnemyHealthBar : MonoBehaviour
{
    public Image hpImg;
    public Image hpEffectImg;

    public float buffTime = 1f;

    void Start()
    {
        hpImg.fillAmount = 1;
        hpEffectImg.fillAmount = 1;
    }
    public void UpdateHealthBar(object obj)
    {
        EnemyBase enemy = obj as EnemyBase;
       
        // The cast to float avoids integer division; 30 of 120 HP gives 0.25.
        hpImg.fillAmount = (float)enemy.HP / enemy.maxHp;
        // The main bar jumps at once while the effect bar eases to it over buffTime.
        hpEffectImg.DOFillAmount(hpImg.fillAmount, buffTime);
    }
}
