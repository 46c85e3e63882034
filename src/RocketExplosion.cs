/*
 * Rocket explosion effect that releases itself to its pool, keyed by ExplosionName, after the
 * layer 0 animation state finishes its first play.
 */
using UnityEngine;

public class RocketExplosion : ExplosionBase
{
   Animator animator;

    AnimatorStateInfo info;
    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        info = animator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime counts completed plays, so 1 marks the end of the first one.
        if (info.normalizedTime >= 1f)
        {
            MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(ExplosionName, gameObject);
        }
    }
}
