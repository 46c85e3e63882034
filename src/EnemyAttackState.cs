/*
 * Attack phase of an enemy's state machine: entry stops the body and plays the Attack clip, or
 * goes back to Chase while the cooldown runs. Each frame it returns to Chase when the clip ends,
 * or when attacking is blocked and another clip is playing.
 */
using UnityEngine;

public class EnemyAttackState : IState
{

    private EnemyBase enemy;
    public EnemyAttackState(EnemyBase enemy)
    {
        this.enemy = enemy;

    }
    public void OnEnter()
    {
        this.enemy.currentStateType = EnemyStateType.Attack;
        if (!enemy.canAttack)
        {
            enemy.TransitionState(EnemyStateType.Chase);
            return;
        }
        enemy.enemyControl.enemyRigidbody.linearVelocity = Vector2.zero;
        enemy.animator.Play("Attack");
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
        // normalizedTime reaches 1 after one full pass of the clip.
        if ((enemy.animatorStateInfo.normalizedTime >= 1) && enemy.animatorStateInfo.IsName("Attack"))
        {
            enemy.TransitionState(EnemyStateType.Chase);
        }
        if (!enemy.canAttack && (!enemy.animatorStateInfo.IsName("Attack")))
        {
            enemy.TransitionState(EnemyStateType.Chase);
        }
    }

}
