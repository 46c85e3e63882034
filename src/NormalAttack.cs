/*
 * Enemy hitbox that deals the assigned enemy's attackValue to any trigger collider tagged Player.
 */
using UnityEngine;
public class NormalAttack : MonoBehaviour
{
    [SerializeField]
    public EnemyBase enemy;
    private void Awake()
    {
    }
    
    public void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.tag == "Player")
        {
            otherCollider.GetComponent<CharacterBase>().TakeDamage(enemy.attackValue);
        }


    }
}
