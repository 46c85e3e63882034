/*
 * A skill list asset, with each entry pairing a skill with the number of objects it fires per use.
 * Add raises UIAddSkillEvent when one is assigned, then appends a new entry.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "SkillLiabrarySO", menuName = "Skill/SkillLibrarySO")]
public class SkillLibrarySO : ScriptableObject
{
    public ObjectEventSO UIAddSkillEvent;
    public List<SkillLibraryEntry> SkillLibraryList;

    public void Add(SkillDataSO skillDataSO)
    {
        UIAddSkillEvent?.RaisEvent(skillDataSO, this);
        SkillLibraryList.Add(new SkillLibraryEntry(skillDataSO));
    }
}

[System.Serializable]
public class SkillLibraryEntry
{
    public SkillDataSO skilldata;
    public int skillCount;

    public SkillLibraryEntry(SkillDataSO skilldata)
    {
        this.skilldata = skilldata;
        // The count starts from the asset and changes afterwards only on the entry.
        skillCount = skilldata.gameObjectCount;
    }
}
