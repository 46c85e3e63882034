/*
 * Homing projectile that chases one target and strikes it each time it comes within one unit.
 * FixedUpdate moves it toward targetGameobj, and Update checks the distance. Each strike spends
 * one of continuousTimes, damages an active enemy and raises FlashBalltransmitEvent with the ball,
 * so a listener can chain it onward. The ball returns to the pool when its target is lost, when
 * the target is not an active enemy, or when the count reaches zero. speed stays zero until
 * InitSkill runs.
 */
using UnityEngine;

public class FlashBall : EffectBase
{
    [SerializeField]
    private int continuousTimes;//爆闪次数
    private float speed;
    [SerializeField]
    private GameObject targetGameobj;
    private Vector3 moveDirection;//移动方向
    public ObjectEventSO FlashBalltransmitEvent;

    private void FixedUpdate()
    {
        if(targetGameobj != null)
        {
            // The direction is recomputed every step, so the ball follows a moving target.
            moveDirection = (targetGameobj.transform.position - transform.position).normalized;
            transform.position += moveDirection * speed * Time.deltaTime;
        }
        else
        {
            MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(objName, gameObject);
        }
    }
    
    private void Update()
    {
        DetectDistance();
    }

    public override void InitSkill(SkillDataSO skillDataSO)
    {
        FlashBallSO flashBallSO = skillDataSO as FlashBallSO;
        value = flashBallSO.value;
        continuousTimes = flashBallSO.continuousTimes;
        speed = flashBallSO.speed;
        audioClip = skillDataSO.skillAudioClip;
    }

    public void SetFlashBallTarget(GameObject target,GameObject from)
    {
        targetGameobj = target;
        // Starts the chase from the source object's position.
        transform.position = from.transform.position;
    }

    public void DetectDistance()
    {
        // A lost target is left to FixedUpdate, which sends the ball back to the pool.
        if (continuousTimes > 0 && targetGameobj != null)
        {
            // Vector2.Distance ignores z, so only the 2D gap counts.
            if (Vector2.Distance(transform.position, targetGameobj.transform.position) < 1f)
            {
                //播放音频
                audioFXEvent.RaisEvent(audioClip, this);
                continuousTimes--;
                EnemyBase enemy = targetGameobj.GetComponent<EnemyBase>();//查询是否为敌人
                if (enemy != null && targetGameobj.activeSelf)
                {
                    enemy.TakeDamage(value);
                    FlashBalltransmitEvent.RaisEvent(gameObject, this);//通知Gameprogress 进行传播逻辑
                }
                else
                {
                    MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(objName, gameObject);
                }
            }
        }

        if(continuousTimes == 0)
        {
            MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(objName, gameObject);
        }
    }

    public GameObject GetTargetObj()
    {
        return targetGameobj;
    }
}
