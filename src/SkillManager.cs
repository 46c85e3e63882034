/*
 * Holds the player's skills and fires them. Awake loads every SkillDataSO with the Skill label
 * into AllSkillLibrary. InitNewGameSkillEvent stores the chosen starting skill,
 * InitCurrentSkillList copies it into the player's library, and AddSkill grows that library.
 * ExcuteSkill picks a random owned skill, and LunchSkill dispatches on its exact type to a spawner
 * that pulls a projectile from PoolTool. The LunchMoreObj coroutines repeat the spawner skillCount
 * times, and GameOver stops them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class SkillManager : MonoBehaviour
{
    //技能库
    [Header("技能库")]
    [SerializeField]
    public List<SkillDataSO> AllSkillLibrary;//所有技能库
    public SkillLibrarySO currentSkillbrary;   //玩家现有技能库
    public SkillLibrarySO newGameSKillBrary ;//新游戏技能库

    //敌人信息
    [Header("敌人信息")]
    public List<GameObject> Near2PlayerEnemyList;//玩家周围敌人
    public GameObject currentAttackedTargetEnemyGameobj;//当前被攻击的敌人对象

    [Header("Manager")]
    public GameProgressManager gameProgressManager;//游戏进程管理

    private void Awake()
    {
        InitSkillDataList();
    }
    //广播
    [Header("广播")]
    public IntEventSO UIUpSkillLevel;
    public ObjectEventSO UIReadyPanelGetSkillDataEvent;
    public IntEventSO SkillManagerSetUISkillIndexEvent;

    public void InitSkillDataList()
    {
        Addressables.LoadAssetsAsync<SkillDataSO>("Skill",null).Completed += OnSkillDataLoad;
    }

    private void OnSkillDataLoad(AsyncOperationHandle<IList<SkillDataSO>> handle)
    {
        if(handle.Status == AsyncOperationStatus.Succeeded)
        {
            // Copies the loaded list, so later edits to AllSkillLibrary leave the handle's result
            // untouched.
            AllSkillLibrary = new List<SkillDataSO>(handle.Result);
        }
        else
        {
            print("No CardData Found!");
        }
    }
    /// <summary>
    /// 游戏结束时将技能库清空
    /// </summary>
    public void OnDisable()
    {
        // Both libraries are ScriptableObject assets, so their lists outlive this component unless
        // they are cleared.
        currentSkillbrary.SkillLibraryList.Clear();
    }
    //初始化新游戏
    public void InitNewGameSkillEvent(object obj)
    {
        SkillDataSO sKillDataSO = obj as SkillDataSO;
        // Clearing first leaves the new-game library holding exactly the one chosen skill.
        newGameSKillBrary.SkillLibraryList.Clear();
        newGameSKillBrary.Add(sKillDataSO);
    }
    //初始化玩家当前技能库
    public void InitCurrentSkillList(object obj)
    {
        currentSkillbrary.SkillLibraryList.Clear();
        // Entries are rebuilt from each skill asset, so counts restart at gameObjectCount instead
        // of carrying over skillCount. Each Add also raises the UI add event.
        foreach(var skilldata in newGameSKillBrary.SkillLibraryList)
        {
            currentSkillbrary.Add(skilldata.skilldata);
        }
    }
    public void SelectIndex2GetSkilldata(int index)
    {
        // Wraps an index one step past either end back into range. With 5 skills, -1 becomes
        // (-1+5)%5 = 4 and 5 becomes 10%5 = 0.
        index = (index + AllSkillLibrary.Count) % AllSkillLibrary.Count;
        UIReadyPanelGetSkillDataEvent.RaisEvent(AllSkillLibrary[index], this);
        SkillManagerSetUISkillIndexEvent.RaisEvent(index, this);
    }
    /// <summary>
    /// 攻击事件执行攻击逻辑
    /// </summary>
    /// <param name="obj"></param>
    public void ExcuteSkill(object obj)
    {
        Player player = (Player)obj;
        // The integer Random.Range excludes its upper bound, so every owned skill is equally
        // likely. An empty list gives index 0, and the indexer throws.
        int randomIndex = UnityEngine.Random.Range(0, currentSkillbrary.SkillLibraryList.Count);
        SkillLibraryEntry skillLibraryEntry = currentSkillbrary.SkillLibraryList[randomIndex];
        LunchSkill(player, skillLibraryEntry);
    }
    /// <summary>
    /// 执行技能
    /// </summary>
    /// <param name="player"></param>
    /// <param name="skillLibraryEntry"></param>
    public void LunchSkill(Player player,SkillLibraryEntry skillLibraryEntry)
    {
        // Index 0 of the near-player enemy list is the aim target. If there is none, the method
        // returns and no skill fires, the shield included.
        GameObject enemyobj = gameProgressManager.GetNear2PlayerEnemy(0);
        Vector2 lunchDirection = Vector2.right;
        if (enemyobj != null)
        {
            lunchDirection = enemyobj.transform.position - player.transform.position;
        }
        else
        {
            return;
        }
        var skilldata = skillLibraryEntry.skilldata;
        // This is an exact type comparison, so a subclass of these assets matches no branch. The
        // method group's signature selects the LunchMoreObj overload.
        if (skilldata.GetType() == typeof(RocketSO))
            {
              
              StartCoroutine(LunchMoreObj(RocketSkill, skillLibraryEntry, player, enemyobj));
            }
            else if (skilldata.GetType() == typeof(DartSO))
            {
                StartCoroutine(LunchMoreObj(DartSkill, skillLibraryEntry, player, lunchDirection));
            }
            else if (skilldata.GetType() == typeof(ShieldSO))
            {
               StartCoroutine(LunchMoreObj(ShieldSkill, skillLibraryEntry, player));
            }
            else if (skilldata.GetType() == typeof(FlashBallSO))
            {
                StartCoroutine(LunchMoreObj(FlashBallSkill, skillLibraryEntry, player, enemyobj));
            }
    }

    public void RocketSkill(SkillDataSO skilldata, Player player, GameObject enemyobj)
    {
        RocketSO rocketso = skilldata as RocketSO;
        string objname = rocketso.skillObj.GetComponent<NormalRocket>().objName;
        GameObject lunchrocket = MonoBaseManager<PoolTool>.GetInstance().GetObjectFromPool(objname);
        // Positioned before SetTarget, because SetTarget computes the initial facing from the
        // rocket's current position.
        lunchrocket.transform.position = player.transform.position;
        lunchrocket.GetComponent<NormalRocket>().SetTarget(enemyobj);
        lunchrocket.GetComponent<NormalRocket>().InitSkill(rocketso);
    }

    public void DartSkill(SkillDataSO skilldata, Player player, Vector2 lunchDirection)
    {
        DartSO dartSO = skilldata as DartSO;
        string objname = dartSO.skillObj.GetComponent<NormalDart>().objName;
        GameObject lunchdart = MonoBaseManager<PoolTool>.GetInstance().GetObjectFromPool(objname);
        lunchdart.transform.position = player.transform.position;
        // InitSkill comes first because launchDart reads the throwDuration and ellipse sizes it
        // sets.
        lunchdart.GetComponent<NormalDart>().InitSkill(dartSO);
        lunchdart.GetComponent<NormalDart>().launchDart(lunchDirection,player);
    }
    public void ShieldSkill(SkillDataSO skilldata, Player player)
    {
        ShieldSO shieldSO = skilldata as ShieldSO;
        string objname = shieldSO.skillObj.GetComponent<NormalShield>().objName;
        GameObject lunchshield = MonoBaseManager<PoolTool>.GetInstance().GetObjectFromPool(objname);
        // InitSkill must run before SetFollowTransform, which adds value to the player's defense.
        lunchshield.GetComponent<NormalShield>().InitSkill(shieldSO);
        lunchshield.GetComponent<NormalShield>().SetFollowTransform(player.gameObject);
    }
    public void FlashBallSkill(SkillDataSO skilldata, Player player, GameObject enemyobj)
    {
        FlashBallSO flashBallSO = skilldata as FlashBallSO;
        string objname = flashBallSO.skillObj.GetComponent<FlashBall>().objName;
        GameObject flashball = MonoBaseManager<PoolTool>.GetInstance().GetObjectFromPool(objname);
        flashball.GetComponent<FlashBall>().InitSkill(flashBallSO);
        flashball.GetComponent<FlashBall>().SetFlashBallTarget(enemyobj, player.gameObject);
    }


    #region 发射物体逻辑
    IEnumerator LunchMoreObj(Action<SkillDataSO, Player,GameObject> lunchFun,SkillLibraryEntry skillLibraryEntry, Player player, GameObject enemyobj)
    {
        // Counts down while above zero, so a skillCount of zero or less fires nothing.
        for(int objCount = skillLibraryEntry.skillCount; objCount > 0; objCount--)
        {
            lunchFun?.Invoke(skillLibraryEntry.skilldata, player, enemyobj);
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator LunchMoreObj(Action<SkillDataSO, Player, Vector2> lunchFun, SkillLibraryEntry skillLibraryEntry, Player player, Vector2 lunchDirection)
    {
        int objCount = skillLibraryEntry.skillCount;
        // The base direction is split into evenly spaced directions, and one dart is fired per
        // frame.
        Vector2[] DirectionList = GenerateUniformDirections(lunchDirection, objCount);
        for (int i = 0; i < objCount; i++)
        {
            lunchFun?.Invoke(skillLibraryEntry.skilldata, player, DirectionList[i]);
            yield return null;
        }
    }

    IEnumerator LunchMoreObj(Action<SkillDataSO, Player> lunchFun, SkillLibraryEntry skillLibraryEntry, Player player)
    {
        for (int objCount = skillLibraryEntry.skillCount; objCount > 0; objCount--)
        {
            lunchFun?.Invoke(skillLibraryEntry.skilldata, player);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Spreads count unit vectors evenly around the full circle, starting at baseDirection. Count 4
    /// aimed right gives 0°, 90°, 180° and 270°. Count 1 returns baseDirection normalized, and zero
    /// or less returns an empty array after a warning.
    /// </summary>
    public  Vector2[] GenerateUniformDirections(Vector2 baseDirection, int count)
    {
        if (count <= 0)
        {
            Debug.LogWarning("生成数量必须大于0");
            return new Vector2[0];
        }

        Vector2[] directions = new Vector2[count];
        float baseAngle = Mathf.Atan2(baseDirection.y, baseDirection.x);

        if (count == 1)
        {
            directions[0] = baseDirection.normalized;
            return directions;
        }

        float angleStep = Mathf.PI * 2 / count;

        for (int i = 0; i < count; i++)
        {
            float angle = baseAngle + i * angleStep;
            directions[i] = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)).normalized;
        }

        return directions;
    }
    #endregion

    /// <summary>
    /// SkillBTN的点击事件
    /// </summary>
    /// <param name="skillDataSO"></param>
    public void AddSkill(SkillDataSO skillDataSO)
    {
        // Matching is by skillName, so a different asset with the same name counts as the same
        // skill.
        SkillLibraryEntry skillLibraryEntry = currentSkillbrary.SkillLibraryList.Find((obj) =>obj.skilldata.skillName == skillDataSO.skillName);
        int index = currentSkillbrary.SkillLibraryList.FindIndex((obj) => obj.skilldata.skillName == skillDataSO.skillName);

        if(skillLibraryEntry == null)//玩家的技能库中没有这个技能，直接添加
        {
            currentSkillbrary.Add(skillDataSO);
        }
        else
        {
            if(index != -1)
            {
                UIUpSkillLevel.RaisEvent(index, this);
            }
            // The next launch reads the raised count, so every repeat pick adds one object per
            // use.
            skillLibraryEntry.skillCount += 1;
        }
    }

    /// <summary>
    /// 游戏结束时，停止所发射物体的逻辑
    /// </summary>
    /// <param name="obj"></param>
    public void GameOver(object obj)
    {
        // Ends every launch sequence still waiting between shots. Projectiles already spawned keep
        // running.
        StopAllCoroutines();
    }
}
