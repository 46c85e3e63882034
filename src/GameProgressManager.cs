/*
 * Runs the wave flow of a fight. Enemy templates load by the key "Master" on Awake. NewGame resets
 * the rounds and raises the next-level event, and NewRoundGame starts a coroutine that spawns each
 * entry of the current round at random born points, one per second. Deaths shrink
 * SurvivalEnemyList and the remaining count; once the list is empty after spawning has ended, the
 * round number rises and the next-level event is raised again. Round state lives in the shared
 * Round variable, born points come from a BorinPoint broadcast, and nearest-enemy queries serve
 * targeting and flash-ball chaining.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameProgressManager : MonoBehaviour
{
    [Header("游戏进度设置列表")]
    public List<EnemySO> AllEnemyList = new List<EnemySO>();
    public EnemyLibrarySO EnemyRound ;
    /// <summary>
    /// Handle of the running spawn coroutine; GameOver stops it along with every other coroutine.
    /// </summary>
    IEnumerator enemyCreateIE;
    public IntVariable Round;
    /// <summary>
    /// Reads and writes pass through Round, so the round number is held by that shared variable,
    /// not by this class.
    /// </summary>
    public int currentRound
    {
        get { return Round.currentValue; }
        set { Round.SetValue(value);}
    }
    
    // 怪物实际存在列表

    [Header("敌人相关信息")]
    public List<GameObject> SurvivalEnemyList = new List<GameObject>();

    public List<GameObject> BornPoints = new List<GameObject>();
    public List<GameObject> Near2PlayerEnemyList;
    
    [Header("怪物出生点设置")]
    private GameObject BornPointObject;
    
    [Header("玩家")]
    public GameObject player;
    
    
    [Header("广播")]
    public IntEventSO GameProgressNextLevelEvent;

    public ObjectEventSO GameWinEvent;
    public IntEventSO EnemySubCountEvent;
    
    public IntEventSO SetGamePanelShowEvent;
    
    public IntEventSO SetGameWinPaneEvent;
    
    public bool currentRoundOver; // 是否敌人刷新完以及击杀完毕

    /// <summary>
    /// Set to the round's total when the round starts and lowered by one per death; each new value
    /// is broadcast.
    /// </summary>
    public int currentRoundSurviceEnemyCount;
    
    
    private void Awake()
    {
        InitALLMasterList();

    }

    void Start()
    {
        
        
    }
    
    public void InitGameRound()
    {
        // maxValue is the number of rounds, so with 3 rounds currentRound runs 0, 1, 2, and
        // reaching 3 means the game is won.
        Round.maxValue =  EnemyRound.enemyRoundList.Count();
        currentRound = 0;
    }

    /// <summary>
    /// 载入所有怪物数据
    /// </summary>
    public void InitALLMasterList()
    {
        UnityEngine.AddressableAssets.Addressables.LoadAssetsAsync<EnemySO>("Master",null).Completed +=
            (op) => OnMasterDataLoad(op);
        
    }
    
    /// <summary>
    /// 进入下一关卡
    /// </summary>
    public void NewRoundGame(int value)
    {
        // The value argument is not read; the round index comes from Round. Once it reaches
        // maxValue, the win event fires and no spawning starts.
        if (Round.currentValue>=Round.maxValue)
        {
            print("win");
            GameWinEvent.RaisEvent(null,this);
            return;
        }
        currentRoundSurviceEnemyCount =GetCurrentRoundEnemyCount();
        enemyCreateIE =  IEGenerateMaster(Round.currentValue);
        StartCoroutine(enemyCreateIE);
    }
    

    public void GameOver(object obj)
    {
        StopAllCoroutines();
    }
    
    /// <summary>
    /// 怪物模板读取回调
    /// </summary>
    /// <param name="handle"></param>
    void OnMasterDataLoad(UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<IList<EnemySO>> handle)
    {
        if (handle.Status == UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationStatus.Succeeded)
        {
            AllEnemyList = new List<EnemySO>(handle.Result);
        }
        else
        {
            print("No EnemyData Found!");
        }
    }

    /// <summary>
    /// 每关怪物词条刷新
    /// </summary>
    public int GetCurrentRoundEnemyCount()
    {
        int total = 0;
        // Past the last round the count is 0, and OnEnemyDeadEvent and NewGame pass that 0 on as
        // the next level's count.
        if(currentRound >=EnemyRound.enemyRoundList.Count) { return total;}
        foreach (var enemy in EnemyRound.enemyRoundList[currentRound].enemyList)
        {
            // Sums amout over the round's entries, so entries of 3 and 2 give 5.
            total += enemy.amout;
        }
        return total;
    }
    
    IEnumerator IEGenerateMaster(int index)
    {   
        foreach (var enemy in EnemyRound.enemyRoundList[index].enemyList )
        {
            for(int i=0; i<enemy.amout; i++)
            {        
                // Each spawn waits a second first, so 5 enemies take about 5 seconds;
                // currentRoundOver is set only after the last one.
                yield return  new WaitForSeconds(1f);
                // Integer Random.Range excludes its upper bound, so the index falls in 0 to
                // BornPoints.Count - 1.
                int randomIndex = Random.Range(0, BornPoints.Count);
                // Enemies are taken from the PoolTool pool, keyed by the prefab's EnemyBase
                // objName, then placed and given the template's stats.
                GameObject tmp = MonoBaseManager<PoolTool>.GetInstance().GetObjectFromPool(enemy.EnemyData.enemyGameObject.GetComponent<EnemyBase>().objName);
                tmp.transform.position =  BornPoints[randomIndex].transform.position;
                tmp.GetComponent<EnemyBase>().InitEnemy(enemy.EnemyData.MaxHP,enemy.EnemyData.speed,enemy.EnemyData.attackValue,enemy.EnemyData.attackDistance,enemy.EnemyData.attackSpeed,enemy.EnemyData.experience);
                SurvivalEnemyList.Add(tmp);
            }
        }
        currentRoundOver = true;
    }

    /// <summary>
    /// 获得距离玩家最近的5个敌人
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public GameObject GetNear2PlayerEnemy(int index)
    {
        // At most five nearest enemies are kept, so an index of 5 or above, or one past the
        // survivor count, gives null.
        if (index>=5 || index>=SurvivalEnemyList.Count) return null;// 最多5个对象
        // The list is rebuilt on every call, so each lookup uses current positions.
        GetNearestEnemiesWithHeap(5);
        return Near2PlayerEnemyList[index];
    }

    void GetNearestEnemiesWithHeap( int count)
    {
        
        Near2PlayerEnemyList.Clear();

        if (SurvivalEnemyList == null || SurvivalEnemyList.Count == 0) return;

        // 限制数量不超过实际敌人数
        count = Mathf.Min(count, SurvivalEnemyList.Count);
        Vector3 playerPos = player.transform.position;
        // 使用最小堆（按距离存储）
        var heap = new PriorityQueue<GameObject, float>();

        foreach (var enemy in SurvivalEnemyList)
        {
            // The positions convert to Vector2, so the z coordinate is ignored.
            float distance = Vector2.Distance(enemy.transform.position, playerPos);
            
            // Every survivor is queued with its distance as priority, so the count dequeues below
            // yield the nearest enemies first.
            heap.Enqueue(enemy, distance);

          
        }

        // 从堆中取出距离最近的count个元素
         
        for (int i = 0; i < count; i++)
        {
            Near2PlayerEnemyList.Add(heap.Dequeue());
        }
    }
     
    public GameObject GetNear2EnemyEnmey(GameObject obj )
    {
        if (obj == null) return null;
       
        float minDis = float.MaxValue;
        GameObject target = null;
        // Linear scan over the survivors that skips obj itself. Ties keep the earlier enemy
        // because the test is strict, and the result is null when obj is the only survivor.
        foreach (var enemy in SurvivalEnemyList)
        {
            if(enemy == obj) continue;
            if (minDis>Vector2.Distance(obj.transform.position,enemy.transform.position))
            {
                minDis = Vector2.Distance(obj.transform.position,enemy.transform.position);
                target = enemy;
            }
        }
        return target;
    }

    // 广播事件响应
    public void GetPlayerGameObjEvent(object obj)
    {
        player = obj as GameObject;
    }
    
    

    public void OnGetBornPointsEvent(object obj)
    {
        // Born points are the child objects carrying ChildrenBornPoint; the list is replaced, not
        // appended to.
        BornPointObject = (obj as BorinPoint).gameObject;
        List<GameObject> points = BornPointObject.GetComponentsInChildren<ChildrenBornPoint>().Select(t => t.gameObject).ToList();
        BornPoints.Clear();
        foreach (var point in points)
        {
            BornPoints.Add(point);
        }
    }

    public void OnEnemyDeadEvent(object obj)
    {
        GameObject target = obj as GameObject;
        SurvivalEnemyList.Remove(target);
        currentRoundSurviceEnemyCount--;
        // The remaining count is broadcast after every death.
        EnemySubCountEvent.RaisEvent(currentRoundSurviceEnemyCount,this);
        // The round ends only when the spawner has finished and no survivor is left. The
        // currentRoundOver check stops a round from ending between spawns when every enemy spawned
        // so far is dead.
        if (SurvivalEnemyList.Count==0 && currentRoundOver)
        {
            currentRound += 1;
            // currentRound is raised first, so the count sent belongs to the next round; the flag
            // is then cleared for that round.
            GameProgressNextLevelEvent.RaisEvent(GetCurrentRoundEnemyCount(),this);
            currentRoundOver = false; 
        }
    }

    public void OnFlashBalltransmitEvent(object obj)
    {
        GameObject target = obj as GameObject;
        GameObject currentTarget = target.GetComponent<FlashBall>().GetTargetObj();
        GameObject next = GetNear2EnemyEnmey( currentTarget);
        // The ball goes back to its pool when it has no current target, no other enemy exists, or
        // the next enemy is more than 10 units from the current target; otherwise it jumps to that
        // enemy.
        if (currentTarget == null || next == null || Vector2.Distance(currentTarget.transform.position,next.transform.position)>(10))
        { 
          MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(target.GetComponent<FlashBall>().objName ,target);
            return;
        }
        target.GetComponent<FlashBall>().SetFlashBallTarget(next,currentTarget);
    }

    public void OnGameStopOrGo(int goOn)
    {
        // A value of 0 freezes time-scaled updates and WaitForSeconds coroutines; any other value
        // resumes normal speed.
        if (goOn==0)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void OnAfterFightSenceLoadedEvent()
    { 
        NewGame();
    }

    public void NewGame()
    {
        // Enemies and the round flag of an earlier game are forgotten.
        SurvivalEnemyList.Clear();
        currentRoundOver = false;
        // Round goes back to 0, and the first round's enemy count is broadcast with the next-level
        // event.
        InitGameRound();
        GameProgressNextLevelEvent.RaisEvent(GetCurrentRoundEnemyCount(), this);
    }

    public void OnGameWinEvent()
    {
        SetGameWinPaneEvent.RaisEvent(1, this);
    }
}
