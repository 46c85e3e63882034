/*
 * Core enemy behaviour: holds health and combat stats, runs a state machine of Attack, Chase, Dead
 * and Hurt states, and reports hits and deaths through event assets. Awake builds one state object
 * per type, and OnEnable restarts in Chase, so a pooled object starts fresh each time it is
 * reused. Update and FixedUpdate forward to the current state, and the states switch one another
 * through TransitionState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBase : MonoBehaviour
{
    public string objName;

    public int maxHp;
    [SerializeField] private int currentHP;
    public float rowSpeed;
    public float currentSpeend;
    public bool isDead;
    public float attackDistance;
    public float attackSpeed;
    public LayerMask attacklayers;
    public int attackValue;
    public bool canAttack = true;

    public EnemyControl enemyControl;
    private EnemyHealthBar enemyHealthBar;
    [SerializeField] private IState currentState;
    /// <summary>
    /// Filled in Awake; TransitionState throws KeyNotFoundException for a type not added here.
    /// </summary>
    private Dictionary<EnemyStateType, IState> states = new Dictionary<EnemyStateType, IState>();


    public int experience;

    public Animator animator;
    public AnimatorStateInfo animatorStateInfo;
    public GameObject AttackObj;

    public EnemyStateType currentStateType;
    /// <summary>
    /// Every write refreshes the health bar found in Awake.
    /// </summary>
    public int HP { get => currentHP; set  {currentHP = value; enemyHealthBar.UpdateHealthBar(this); } }

    [Header("广播")]
    public ObjectEventSO EnemyDeadEvent;
    public IntEventSO  PlayerTakeDamage;
    private void Awake()
    {
        enemyHealthBar = GetComponent<EnemyHealthBar>();
        enemyControl = GetComponent<EnemyControl>();
        animator = GetComponent<Animator>();
        states.Add(EnemyStateType.Attack, new EnemyAttackState(this));
        states.Add(EnemyStateType.Chase, new EnemyChaseState(this));
        states.Add(EnemyStateType.Dead, new EnemyDeadState(this));
        states.Add(EnemyStateType.Hurt, new EnemyHurtState(this));


    }

    private void OnEnable()
    {
        TransitionState(EnemyStateType.Chase);
        // Evaluates the animator with no time step so the Walk clip started by Chase applies this
        // frame.
        animator.Update(0f);
        isDead = false;
        // A cooldown cut short when the enemy went back to the pool must not disarm it on reuse.
        canAttack = true;
    }

    private void Update()
    {
        currentState.OnUpdate();
    }


    private void FixedUpdate()
    {
        currentState.OnFixedUpdate();
    }
    public void TransitionState(EnemyStateType type)
    {
        // currentState is null on the first transition, so there is nothing to exit.
        if (currentState != null)
        {
            currentState.OnExit();
        }
        currentState = states[type];
        currentState.OnEnter();
    }

    public virtual void TakeDamage(int damage)
    {
        // E.g. with HP 10, damage 4 leaves 6, while damage of 10 or more drops HP to 0 and starts
        // dying.
        if (HP > damage)
        {
            HP -= damage;
        }
        else
        {
            // isDead limits the death event and the Dead transition to one run, despite further
            // hits.
            if (!isDead)
            {
                HP = 0;
                isDead = true;
                EnemyDeadEvent.RaisEvent(this.gameObject, this);
                TransitionState(EnemyStateType.Dead);
            }
        }
    }

    public virtual void InitEnemy(int maxHP, float speed, int attackValue, float attackDistance, float attackSpeed, int experience)
    {
        this.experience = experience;
        this.maxHp = maxHP;
        HP = maxHP;
        this.rowSpeed = speed;
        this.currentSpeend = speed;
        this.attackValue = attackValue;
        this.attackDistance = attackDistance;
        this.attackSpeed = attackSpeed;
    }

    public virtual void Attack()
    {
        if (!canAttack)
        {
            TransitionState(EnemyStateType.Chase);
        }
        // Only the first collider tagged Player raises the damage event, and the cooldown starts
        // whether or not anything was hit.
        Collider2D[] collider2Ds = Physics2D.OverlapCircleAll(AttackObj.transform.position, attackDistance, attacklayers);
        foreach (Collider2D col in collider2Ds)
        {
            if (col.tag == "Player")
            {
                PlayerTakeDamage.RaisEvent(attackValue, this);
                break;
            }
        }
        StartCoroutine(AttackCoolCoroutine());
    }

    public IEnumerator AttackCoolCoroutine()
    {
        // E.g. an attackSpeed of 1.5 blocks new attacks for 1.5 seconds.
        canAttack = false;
        yield return new WaitForSeconds(attackSpeed);
        canAttack = true;
    }

    public void GameOverEvent(object obj)
    {
        StopAllCoroutines();
    }

    public void LoadMenuEvent()
    {
        PoolTool.GetInstance().ReturnObjectToPool(objName, this.gameObject);
    }

}
