/*
 * Updates the player HUD: health and experience bars, level, defense, round counter and enemies
 * left. The handlers are event callbacks. Several read shared IntVariable assets directly instead
 * of their int argument. Bars pair an instant image with a tweened one to show the change, and
 * tweens are killed when the object is disabled or destroyed.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class PlayerHealthBar : MonoBehaviour
{
    public Image HPImg;
    public Image HPEffectImg;
    public Image ExperienceImg;
    public Image ExperienceEffectImg;
    public float buffTime = 1f;
    
    public IntVariable PlayerHP;
    public IntVariable PlayerExperience;
    public IntVariable GameProgressVariable;

    public TextMeshProUGUI Defensetext;
    public TextMeshProUGUI Moneytext;
    public TextMeshProUGUI HPtext;
    public TextMeshProUGUI Leveltext;
    public TextMeshProUGUI GameProgressText;
    public TextMeshProUGUI GameEnemySurvice;

    public int EnemyCount;

    void Start()
    {
        HPImg.fillAmount = 1;
        HPEffectImg.fillAmount = 1;
        // Experience starts empty while health starts full.
        ExperienceImg.fillAmount = 0;
        ExperienceEffectImg.fillAmount = 0;
    }
    public void UpdateHealthBar(int value)
    {
        // The fill is taken from PlayerHP, not from value; 45 of 60 gives 0.75.
        HPImg.fillAmount = (float)PlayerHP.currentValue / PlayerHP.maxValue;
        HPEffectImg.DOFillAmount(HPImg.fillAmount, buffTime);

        HPtext.text = string.Format("{0}/{1}", PlayerHP.currentValue, PlayerHP.maxValue);

        //增加字体缩放冲击，让玩家注意血量
        HPtext.transform.DOScale(1.2f, 0.1f)
               .SetLoops(2, LoopType.Yoyo)
               .SetEase(Ease.InOutQuad)
               .OnComplete(() =>
               {
                   // Forces the exact resting scale after the pulse, even if the yoyo ends
                   // slightly off.
                   HPtext.transform.localScale = Vector3.one;
               });
    }
   
    public void UpdateExperienceBarEvent(int value)
    {
        // Here the roles are swapped compared with health: the effect image jumps and the main
        // image eases up to it.
        ExperienceEffectImg.fillAmount = (float)PlayerExperience.currentValue / PlayerExperience.maxValue;
        ExperienceImg.DOFillAmount(ExperienceEffectImg.fillAmount, buffTime);
    }
    public void UpdateLevelEvent(int value)
    {
        Leveltext.text = string.Format("LV.{0}", value);
    }
    public void UpdateGameProgressEvent(int value)
    {
        // The stored round is zero-based, so currentValue 0 with maxValue 5 shows round 1 of 5.
        GameProgressText.text = string.Format("第{0}/{1}轮", GameProgressVariable.currentValue + 1, GameProgressVariable.maxValue);
    }
    public void UpdateEnemySurviceNumberEvent(int value)
    {
        // value is the remaining count, shown over the total stored by
        // InitEnemySurviceNumberEvent.
        GameEnemySurvice.text = string.Format("敌人{0}/{1}", value, EnemyCount);
    }
    public void InitEnemySurviceNumberEvent(int value)
    {
        EnemyCount = value;
        // Sets the total and shows all enemies as alive, e.g. 8/8.
        GameEnemySurvice.text = string.Format("敌人{0}/{1}", value, value);
    }
    private void OnDestroy()
    {
        // Stops the pulse and bar tweens so none keep running on a disabled or destroyed object.
        DOTween.Kill(HPtext.transform);
        DOTween.Kill(HPEffectImg);
        DOTween.Kill(ExperienceImg);
    }
    private void OnDisable()
    {
        DOTween.Kill(HPtext.transform);
        DOTween.Kill(HPEffectImg);
        DOTween.Kill(ExperienceImg);
    }
    public void OnChangeDefenseEvent(int value)
    {
        Defensetext.text = value.ToString();
    }
}
