/*
 * Explosion settings attached to a skill. PoolTool pools explosionGameObject with seven prefilled
 * copies.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ExplosionDataSO", menuName = "Skill/ExplosionDataSO")]
public class ExplosionSO : ScriptableObject
{
    public int value;
    public float timer;
    public GameObject explosionGameObject;
}
