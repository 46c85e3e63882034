/*
 * Drives one selectable skill card in the UI. Its data comes from InitCardData, and the pointer
 * handlers play a scale tween on hover. A click raises selectCardEvent with the card's index, and
 * the owning panel can then tint the card with SetCardDark or SetCardLight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering;

public class Card : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IPointerClickHandler
{
    public int index;
    public Image imgIcon;
    public Image imgSlot;
    public Image imgTextBar;
    public Image imgBG;
    private Color NormalColor = Color.white;
    /// <summary>
    /// Channels above 1 brighten the sprite beyond its plain colour; the same tint is used for the
    /// unselected and selected states.
    /// </summary>
    private Color LightColor = new Color(1.4f, 1.4f,1.4f);
    private Color DarkColor = new Color(0.5f, 0.5f, 0.5f);

    public TextMeshProUGUI levelText;
    public TextMeshProUGUI description;
    public SkillDataSO skillDataSO;
   
    
    private Vector3 originalScale;
    private RectTransform rectTransform;

    [Header("Scale Settings")]
    [SerializeField] private float hoverScale = 1.2f;
    [SerializeField] private float duration = 0.3f;
    [SerializeField] private Ease easeType = Ease.OutBack;

    [Header("广播")]
    public IntEventSO selectCardEvent;

    void Start()
    {
        SetImgLight(LightColor);
    }

    /// <summary>
    /// Applies one tint to all four images, so they must all be assigned or this throws.
    /// </summary>
    public void SetImgLight(Color color)
    {
        imgIcon.color = color;
        imgSlot.color = color;
        imgTextBar.color = color;
        imgBG.color = color;
    }

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // Captured once before any tween runs, so hover always scales from the resting size and
        // back to it.
        originalScale = rectTransform.localScale;
    }

    private void OnEnable()
    {
        // Resets the tint each time the card is shown again, undoing an earlier SetCardDark.
        SetCardLight();
    }
    public void InitCardData(SkillDataSO skillDataSO)
    {
        this.skillDataSO=skillDataSO;
        imgIcon.sprite = skillDataSO.SkillImage;
        // Without an explicit level, the label shows the asset's gameObjectCount, e.g. 1 gives
        // "LV.1".
        levelText.text = $"LV.{skillDataSO.gameObjectCount}";
        description.text = skillDataSO.skillDescription;
    }
    public void InitCardData(SkillDataSO skillDataSO,int level)
    {
        this.skillDataSO=skillDataSO;
        imgIcon.sprite = skillDataSO.SkillImage;
        levelText.text = $"LV.{level}";
        description.text = skillDataSO.skillDescription;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Killing the running tween first lets a fast enter/exit replace a half-finished scale
        // instead of fighting it.
        rectTransform.DOKill(); 
        // With hoverScale 1.2 and a resting scale of 1, this grows to 1.2 over 0.3 seconds;
        // SetUpdate(true) makes it ignore Time.timeScale, so it still plays while the game is
        // paused.
        rectTransform.DOScale(originalScale * hoverScale, duration)
                     .SetEase(easeType)
                     .SetUpdate(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        rectTransform.DOKill();
        rectTransform.DOScale(originalScale, duration)
                     .SetEase(easeType)
                     .SetUpdate(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Sends this card's own index, so index must be set to match the card's slot in the panel.
        selectCardEvent?.RaisEvent(index, this); 
    }

    public void SetCardDark()
    {
        SetImgLight(DarkColor);
    }
    public void SetCardLight()
    {
        SetImgLight(LightColor);
    }
}
