/*
 * Skill icon whose level is stored only in its "LV.n" label text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillItem : MonoBehaviour
{
    public Image skillIcon;
    public TextMeshProUGUI leveltext;

    public int currentLevel
    {
        // Reads the part after the dot, so "LV.3" gives 3.
        get=>int.Parse(leveltext.text.Split(".")[1]);
        set=>leveltext.text=$"LV.{value}";
    }
}
