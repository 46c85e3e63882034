/*
 * Moves the player from input: Move stores the input vector and flips the scale to face it. Update
 * shifts the transform by that vector each frame and sets the idle and run animator flags.
 */
using UnityEngine;
using UnityEngine.InputSystem;


public class PlayerControl : MonoBehaviour
{
    public int speed = 2;

    public Rigidbody2D playerRigidbody;
    public bool isIdle = true;
    public bool isRun;
    public Animator animator;
    [SerializeField] private Vector2 moveVector;
    private void Update()
    {
        if (moveVector != Vector2.zero)
        {
            isIdle = false;
            isRun = true;
            animator.SetBool("isIdle", isIdle);
            animator.SetBool("isRun", isRun);
            // Moves the transform, not the rigidbody: input (1,0) at speed 2 gives 2 units per
            // second to the right.
            transform.position += new Vector3( moveVector.x, moveVector.y, 0 ) * speed * Time.deltaTime;

        }
        else
        {
            isIdle = true;
            isRun = false;
            animator.SetBool("isIdle", isIdle);
            animator.SetBool("isRun", isRun);
        }

    }



    public void Move(InputAction.CallbackContext ctx)
    {
        moveVector = ctx.ReadValue<Vector2>();
        Vector3 sprietScale = transform.localScale;
        // Moving right makes scale.x negative and moving left makes it positive; zero horizontal
        // input keeps the current facing.
        if (moveVector.x > 0 && sprietScale.x > 0)
        {
            sprietScale.x *= -1;
            transform.localScale = sprietScale;
        }
        else if (moveVector.x < 0 && sprietScale.x < 0)
        {
            sprietScale.x *= -1;
            transform.localScale = sprietScale;
        }

    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy"))
        {
            print("111");
            playerRigidbody.linearVelocity = Vector3.zero;
        }
    }


}
