/*
 * Offers three random skills from the manager's library as cards and lets the player pick one.
 * Each enable resets the selection and deals three cards with different skills. Each card shows
 * the level the skill would reach. Selecting a card dims the others, and the confirm button adds
 * the selected skill to the SkillManager.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PickUpPanel : MonoBehaviour
{
    public SkillManager skillManager;
    [SerializeField] private List<int> skillIndex = new List<int>();
    /// <summary>
    /// Filled in Awake in fixed order, so position 0–2 matches the card index used by the handlers.
    /// </summary>
    private List<GameObject> cardObjs = new List<GameObject>();
    public GameObject Content;
    public GameObject cardGameobj1;
    public GameObject cardGameobj2;
    public GameObject cardGameobj3;
    public AudioClip mouseEnterMusic;
    private int selectIndex;
    [Header("广播")]
    public ObjectEventSO FXBGMEvent;


    private void Awake()
    {
        cardObjs.Add(cardGameobj1);
        cardObjs.Add(cardGameobj2);
        cardObjs.Add(cardGameobj3);
    }

    private void OnEnable()
    {
        // -1 means nothing is chosen yet, which SureButtonEvent treats as a no-op.
        selectIndex = -1;
        Draw3Skill();
    }
    //随机生成技能index，让每个index不一样
    public void Draw3Skill()
    {
        skillIndex.Clear();
        // Rerolls until three distinct indices exist, so AllSkillLibrary needs at least three
        // skills or this never ends.
        while (skillIndex.Count < 3)
        {
            int index = Random.Range(0,skillManager.AllSkillLibrary.Count);
            if (!skillIndex.Contains(index))
            {
                skillIndex.Add(index);
            }
        }
        for (int i = 0; i < skillIndex.Count; i++)
        {
            AddSkillCard(skillManager.AllSkillLibrary[skillIndex[i]],i);
        }


    }

    public void AddSkillCard(SkillDataSO skillDataSO,int CardIndex)
    {
        SkillLibraryEntry entry=skillManager.currentSkillbrary.SkillLibraryList.Find(obj=>obj.skilldata.skillName==skillDataSO.skillName);
        // A skill the player doesn't own yet uses the one-argument overload and its default level.
        if(entry == null)
        {
            cardObjs[CardIndex].GetComponent<Card>().InitCardData(skillDataSO);
        }
        else
        {
            // Shows the next level; an owned skill with skillCount 2 appears as LV.3.
            cardObjs[CardIndex].GetComponent<Card>().InitCardData(skillDataSO,entry.skillCount+1);
        }
    }

    public void SelectCardEvent(int cardIndex)
    {
        selectIndex = cardIndex;

        //反选卡片
        foreach (var card in cardObjs)
        {
            // Darkens every card first, so only the chosen one ends up lit.
            card.GetComponent<Card>().SetCardDark();
        }
        cardObjs[selectIndex].GetComponent<Card>().SetCardLight();
    }
    public void SureButtonEvent()
    {
        if (selectIndex == -1)
            return;

        SkillDataSO data = cardObjs[selectIndex].GetComponent<Card>().skillDataSO;
        // Reads the skill from the card itself, so it matches whatever was last drawn.
        skillManager.AddSkill(data);
    }

    public void mouseEnterMusicEvent()
    {
        FXBGMEvent.RaisEvent(mouseEnterMusic, this);
    }
}
