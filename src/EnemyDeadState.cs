/*
 * Death phase: disables the collider, stops the body and plays Death if the animator is enabled.
 * Once the clip has played through, it resets to Walk and returns the enemy to its pool.
 */
using UnityEngine;

public class EnemyDeadState : IState
{

    private EnemyBase enemy;
    public EnemyDeadState(EnemyBase enemy)
    {
        this.enemy = enemy;

    }
    public void OnEnter()
    {
        this.enemy.currentStateType = EnemyStateType.Dead;
        enemy.enemyControl.enemyCollider.enabled = false;
        enemy.enemyControl.enemyRigidbody.linearVelocity = Vector2.zero;
        if (enemy.animator.enabled)
            enemy.animator.Play("Death");
    }

    public void OnExit()
    {

    }

    public void OnFixedUpdate()
    {

    }

    public void OnUpdate()
    {
        enemy.animatorStateInfo = enemy.animator.GetCurrentAnimatorStateInfo(0);
        if ((enemy.animatorStateInfo.normalizedTime >= 1) && enemy.animatorStateInfo.IsName("Death"))
        {

            enemy.animator.Play("Walk");
            // Applies the Walk pose at once, so the object goes to the pool showing Walk rather
            // than the last Death frame.
            enemy.animator.Update(0);
            PoolTool.GetInstance().ReturnObjectToPool(enemy.objName, enemy.gameObject);
        }
    }

}
