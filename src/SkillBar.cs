/*
 * Builds the row of owned-skill icons. Each added skill spawns a prefab item at level 1, and a
 * level-up event bumps an item chosen by the order skills were added.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillBar : MonoBehaviour
{
    
    public GameObject content;
    public GameObject perfebItem;
    public List<GameObject> slots = new List<GameObject>();

    public void OnAddSkillEvent(object obj)
    {
        SkillDataSO skillDataSO = obj as SkillDataSO;
        
        GameObject skillItem = Instantiate(perfebItem,content.transform);
        skillItem.GetComponent<SkillItem>().skillIcon.sprite = skillDataSO.SkillImage;
        skillItem.GetComponent<SkillItem>().leveltext.text = $"LV.1";
        // List position follows add order, which is the index OnUpSkillLevelEvent expects.
        slots.Add(skillItem);
    }

    public void OnUpSkillLevelEvent(int i)
    {
        // Uses the text-backed level on SkillItem, so "LV.1" becomes "LV.2".
        slots[i].GetComponent<SkillItem>().currentLevel++;
    }
}
