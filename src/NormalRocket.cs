/*
 * Homing rocket that steers its Rigidbody2D velocity toward Target on every physics step and turns
 * to face it. When the target's EnemyBase reports isDead, Target is cleared, and the rocket keeps
 * its last velocity because nothing sets it again. A trigger hit on anything not tagged Player
 * damages an enemy if one is present. It then spawns a pooled explosion at the rocket and returns
 * the rocket to its pool. speed is zero until InitSkill runs.
 */
using UnityEngine;

public class NormalRocket : EffectBase
{
    public float rotationSpeed = 5f;
    public Vector2 direction;
    public float speed;
    public GameObject Target;


    // Start is called before the first frame update
    void Start()
    {

    }

    void FixedUpdate()
    {
        if (Target != null)
        {
            direction = (Target.transform.position -transform.position).normalized;
            SetSpeed(direction);
            // 添加方向检测确保火箭不会倒退
            if (direction.magnitude > 0.1f)
            {
                // The extra 180° points the rocket's local left axis along the flight direction.
                // When the rocket and target overlap, normalized gives a zero vector, which fails
                // the 0.1 check and leaves the rotation unchanged.
                Quaternion targetRotation = Quaternion.AngleAxis(
                    Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 180,
                    Vector3.forward
                );
                // The lerp turns only part of the way each step. For example, 5 × 0.02 s closes
                // 0.1 of the remaining angle.
                transform.rotation = Quaternion.Lerp(
                    transform.rotation,
                    targetRotation,
                    rotationSpeed * Time.deltaTime
                );
            }
            if(Target.GetComponent<EnemyBase>().isDead == true)
            {
                Target = null;
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            return;
        }

        EnemyBase enemy = other.GetComponent<EnemyBase>();
        if (enemy != null)
        {
            enemy.TakeDamage(value);
        }

        //发送音效
        audioFXEvent.RaisEvent(audioClip, this);

        //爆炸
        ExplosionBase explosion = explosionPrefeb.GetComponent<ExplosionBase>();
        MonoBaseManager<PoolTool>.GetInstance().GetObjectFromPool(explosion.ExplosionName).transform.position = transform.position;

        MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(objName, gameObject);
    }

    public void SetSpeed(Vector2 direction)
    {
        objectRigidBody.linearVelocity = direction * speed;
    }

    public void SetTarget(object obj)
    {
        // Anything that is not a GameObject becomes null, and the rocket is left unaimed.
        Target = obj as GameObject;
        if(Target == null)
        {
            return;
        }
        // 初始朝向修正
        Vector2 direction = (Target.transform.position - transform.position).normalized;
        if (direction.magnitude > 0.1f)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 180;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }

    public override void InitSkill(SkillDataSO skillDataSO)
    {
        RocketSO rocketso = skillDataSO as RocketSO;
        speed = rocketso.speed;
        value = skillDataSO.value;
        audioClip = skillDataSO.skillAudioClip;
    }

}
