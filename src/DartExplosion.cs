/*
 * Explosion effect that sends itself back to its pool once the current animation state on layer 0
 * has played through.
 */
using UnityEngine;

public class DartExplosion : ExplosionBase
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
        // normalizedTime reaches 1 at the end of the first play. The object is then released under
        // ExplosionName, the key PoolTool built its pool with.
        if (info.normalizedTime >= 1f)
        {
            MonoBaseManager<PoolTool>.GetInstance().ReturnObjectToPool(ExplosionName, gameObject);
        }
    }
}
