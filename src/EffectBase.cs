/*
 * Base for pooled skill projectiles. Subclasses copy SkillDataSO values in InitSkill, objName is
 * the key their pool is stored under, and Awake caches the Rigidbody2D.
 */
using UnityEngine;

public abstract class EffectBase :MonoBehaviour
{
    public GameObject explosionPrefeb;
    public Rigidbody2D objectRigidBody;
    public AudioClip audioClip;

    public ObjectEventSO audioFXEvent;
    public int value;
    public string objName;

    public abstract void InitSkill(SkillDataSO skillDataSO);

    private void Awake()
    {
        objectRigidBody = GetComponent<Rigidbody2D>();
    }
}
