/*
 * Adds experience, levels and an automatic skill to the character. Start announces the player
 * object, sets the first experience threshold and begins at level 1. Enemy-death events add
 * experience and raise the level when the bar fills, and OnUpLevelEvent sets the next threshold
 * and opens the pick panel. While two or more enemy colliders are in a box around the player, a
 * coroutine raises the skill event once a second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Player : CharacterBase
{
    //广播
    public IntEventSO UIPickPanelEvent;

    public IntVariable experienceValue;
    public IntVariable LevelValue;
    [SerializeField] public List<int> experienceList = new List<int>();

    public int currentExperience { get => experienceValue.currentValue; set => experienceValue.SetValue(value); }

    public int currentLevel { get => LevelValue.currentValue; set => LevelValue.SetValue(value); }
    public Vector2 areaSize = new Vector2(20f, 6f);
    /// <summary>
    /// The running skill coroutine, or null when none runs; StartExcuteSKill checks it.
    /// </summary>
    private System.Collections.IEnumerator ExcuteSkillIE;

    [Header("广播")]
    public ObjectEventSO excuteSkillEvent;
    public ObjectEventSO getPlayerGameObject;
    //全能
    public LayerMask enemyLayer;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        getPlayerGameObject.RaisEvent(this.gameObject, this);
        experienceValue.maxValue = experienceList[0];
        experienceValue.SetValue(0);
        LevelValue.maxValue = experienceList.Count;
        currentLevel = 1;
    }

    System.Collections.IEnumerator ExcuteSKill(float time)
    {
        try
        {
            while (true)
            {
                // Because it waits first, the first event fires after time seconds, not at once.
                yield return new WaitForSeconds(time);
                excuteSkillEvent.RaisEvent(this, this);

            }
        }
        finally
        {
            ExcuteSkillIE = null;
        }
    }

    public void StartExcuteSKill(float duratime)
    {
        if (ExcuteSkillIE != null)
        {
            return;

        }
        ExcuteSkillIE = ExcuteSKill(duratime);
        StartCoroutine(ExcuteSkillIE);
    }

    public void EndExcuteSkill()
    {
        if (ExcuteSkillIE != null)
        {
            StopCoroutine(ExcuteSkillIE);
            ExcuteSkillIE = null;
        }
    }

    public void OnEnemyDeadEvent(object obj)
    {
        int extraValue = (obj as GameObject).GetComponent<EnemyBase>().experience;
        // Capped at the threshold: 8 of 10 plus 5 gives 10, which raises the level.
        currentExperience = (currentExperience + extraValue) > experienceValue.maxValue ? experienceValue.maxValue : (currentExperience + extraValue);
        if (currentExperience >= experienceValue.maxValue)
        {
            currentLevel++;
        }
    }

    //升级
    public void OnUpLevelEvent(int level)
    {

        //设置当前升级最大值
        if (currentLevel - 1 < experienceList.Count)
        {
            experienceValue.maxValue = experienceList[currentLevel - 1];
        }
        else
        {
            // Past the end of the list the threshold is last × 1.5 × (level − count); e.g. last
            // 100, count 5 and level 7 give 300.
            experienceValue.maxValue = (int)(experienceList[experienceList.Count - 1] * 1.5f * (level - experienceList.Count));
        }

        currentExperience = 0;
        // Level 1 only resets the bar, without opening the pick panel.
        if (level == 1)
        {
            return;
        }
        UIPickPanelEvent.RaisEvent(1, this);


    }


    void Update()
    {
        // After death the stopped skill loop is not started again.
        if (isDead) return;
        //全能
        Vector2 targetPointMin = (Vector2)transform.position - areaSize * 0.5f;
        Vector2 targetPointMax = (Vector2)transform.position + areaSize * 0.5f;
        // Length > 1 needs at least two enemy colliders in the box.
        if (Physics2D.OverlapAreaAll(targetPointMin, targetPointMax, enemyLayer).Length > 1)
        {
            StartExcuteSKill(1);
        }
        else
        {
            // Stopping here restarts the one-second wait when enemies gather again.
            EndExcuteSkill();
        }
    }

    public void GameOver(object obj)
    {
        StopAllCoroutines();

    }
}
