/*
 * Hurt phase: entering only records Hurt as the current type, and its hooks do nothing, so no
 * steering or attack runs until another state is entered.
 */
using UnityEngine;

public class EnemyHurtState : IState
{

    private EnemyBase enemy;
    public EnemyHurtState(EnemyBase enemy)
    {
        this.enemy = enemy;

    }
    public void OnEnter()
    {
        this.enemy.currentStateType = EnemyStateType.Hurt;
    }

    public void OnExit()
    {
    }

    public void OnFixedUpdate()
    {
    }

    public void OnUpdate()
    {
    }

}
