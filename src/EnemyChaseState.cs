/*
 * Chase phase: plays Walk, has EnemyControl steer the body each physics step, switches to Attack
 * while the player overlaps the trigger, and zeroes velocity on exit.
 */
using UnityEngine;

public class EnemyChaseState : IState
{

    private EnemyBase enemy;
    public EnemyChaseState(EnemyBase enemy)
    {
        this.enemy = enemy;

    }
    public void OnEnter()
    {
        this.enemy.currentStateType = EnemyStateType.Chase;
        enemy.animator.Play("Walk");
    }

    public void OnExit()
    {
        enemy.enemyControl.enemyRigidbody.linearVelocity = Vector2.zero;
    }

    public void OnFixedUpdate()
    {
        enemy.enemyControl.Move();
    }

    public void OnUpdate()
    {
        if (enemy.enemyControl.isTrigger2Player)
        {
            enemy.TransitionState(EnemyStateType.Attack);

        }
    }
}
