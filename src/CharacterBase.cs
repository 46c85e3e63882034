/*
 * Keeps a character's health and shield in IntVariable values and applies damage to them. Start
 * sizes both from the inspector maxima, filling health and emptying the shield. TakeDamage plays a
 * shield or hurt sound through an event, lets the shield absorb damage first, and raises the death
 * event once when health runs out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharacterBase : MonoBehaviour
{
    public int maxHp;
    public int maxDefense;
    public Animator animator;

    public IntVariable hp;
    public IntVariable defense;
    public bool isDead;

    public AudioClip hurtAudio;
    public AudioClip shieldAudio;
    public int currentDefense { get => defense.currentValue; set => defense.SetValue(value); }
    public int currentHP { get => hp.currentValue; set => hp.SetValue(value); }

    [Header("广播")]
    public ObjectEventSO FXAudioEvent;
    public ObjectEventSO PlayerDeadEvent;
    public IntEventSO UIGameOverEvent;



    protected virtual void Awake()
    {


    }

    protected virtual void Start()
    {
        animator = GetComponentInChildren<Animator>();
        hp.maxValue = maxHp;
        hp.SetValue(maxHp);
        defense.maxValue = maxDefense;
        defense.SetValue(0);
    }

    public virtual void TakeDamage(int damage)
    {

        if (defense.currentValue > 0)
        {
            FXAudioEvent.RaisEvent(shieldAudio, this);
        }
        else
        {
            FXAudioEvent.RaisEvent(hurtAudio, this);
        }


        // The shield absorbs first: damage 7 on shield 3 gives dHP 4 and shield 0, while damage 2
        // on shield 5 gives dHP 0 and shield 3.
        int dHP = (damage - defense.currentValue) >= 0 ? (damage - defense.currentValue) : 0;
        defense.SetValue((defense.currentValue - damage) >= 0 ? (defense.currentValue - damage) : 0);
        if (currentHP > dHP)
        {
            currentHP -= dHP;
            animator.SetTrigger("hit");
        }
        else
        {
            currentHP = 0;
            // isDead lets repeated lethal hits raise the death event only once.
            if (!isDead)
                PlayerDeadEvent.RaisEvent(null, this);
            isDead = true;
        }
    }
    public void AddDefense(int amount)
    {
        int tempDefe = defense.currentValue + amount;
        // Caps at maxValue: shield 8 plus 5 with a max of 10 gives 10.
        tempDefe = tempDefe > defense.maxValue ? defense.maxValue : tempDefe;
        defense.SetValue(tempDefe);
    }

    public void OnPlayerDeadEvent()
    {
        UIGameOverEvent.RaisEvent(1, this);
    }

}
