/*
 * Steers an enemy's body. Trigger callbacks track overlapping colliders on the target layers and
 * whether the player is among them, a flag that the chase state reads. Move, called by that state
 * each physics step, blends the flow-field direction under the collider with a push away from
 * overlapping bodies. It applies the result as a force, caps the speed and flips the sprite to
 * face the direction of travel.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyControl : MonoBehaviour
{
    public Collider2D enemyCollider;
    public Rigidbody2D enemyRigidbody;
    public float speed = 4;
    public LayerMask targetlayers;
    [SerializeField] public List<Collider2D> currentColliders = new List<Collider2D>();
    public List<Vector2> repulsionDirections = new List<Vector2>();
    public Vector2 moveDirection;
    public GameObject SpriteObj;
    public bool isTrigger2Player;
    private void OnEnable()
    {
        enemyCollider.enabled = true;
        // Contacts from before the enemy went back to the pool ended unseen while it was inactive.
        currentColliders.Clear();
        isTrigger2Player = false;
    }


    private void OnTriggerStay2D(Collider2D other)
    {
        if (!currentColliders.Contains(other))
        {
            // Bit test: layer 8 counts only if bit 1 << 8 (256) is set in targetlayers.
            if ((targetlayers.value & (1 << other.gameObject.layer)) != 0)
            {
                currentColliders.Add(other);
                if (other.tag == "Player")
                {
                    isTrigger2Player = true;

                }


            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (currentColliders.Contains(other))
        {
            currentColliders.Remove(other);
            if (other.tag == "Player")
            {
                isTrigger2Player = false;

            }
        }
    }



    public void Move()
    {
        moveDirection = FellowFiled.GetInstance().GetMoveVector(enemyCollider);
        Vector3 repulsionDir = Vector2.zero;
        if (currentColliders.Count != 0)
        {
            repulsionDirections.Clear();
            foreach (Collider2D collider2D in currentColliders)
            {
                Bounds overlap = collider2D.bounds;
                float overlapRatio = GridCreator.GetInstance().CalculateOverlapArea(overlap, enemyCollider.bounds) / Mathf.Min(enemyCollider.bounds.size.x * enemyCollider.bounds.size.y, overlap.size.x * overlap.size.y);
                // repulsionDir accumulates through the loop, so each stored entry is a running
                // sum, not one collider's push.
                repulsionDir += (enemyCollider.bounds.center - collider2D.bounds.center).normalized * 20 * overlapRatio;
                repulsionDirections.Add(repulsionDir);
            }
        }

        // The force is speed × (2 × field direction − velocity direction) plus repulsion, which
        // pulls the velocity toward the field.
        Vector3 direction = speed * (moveDirection + moveDirection - enemyRigidbody.linearVelocity.normalized) + (Vector2)repulsionDir;
        if (!float.IsNaN(direction.x) && !float.IsNaN(direction.y))
        {
            enemyRigidbody.AddForce(direction);
        }
        if (enemyRigidbody.linearVelocity.magnitude > speed)
        {
            // Over the cap, velocity becomes exactly the field direction at speed and the
            // repulsion is dropped; a zero field direction stops the body.
            enemyRigidbody.linearVelocity = new Vector3(moveDirection.x * speed, moveDirection.y * speed, 0);
        }
        Vector3 sprietScale = SpriteObj.transform.localScale;
        // Flips when scale.x has the same sign as horizontal velocity, so moving right leaves
        // scale.x negative.
        if ((enemyRigidbody.linearVelocityX > 0 && sprietScale.x > 0) || (enemyRigidbody.linearVelocityX < 0 && sprietScale.x < 0))
        {
            sprietScale.x *= -1;
            SpriteObj.transform.localScale = sprietScale;
        }
    }








}
