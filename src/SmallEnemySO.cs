/*
 * Enemy data asset type made from the Enemy/SmallEnemyDataSO menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemySO", menuName = "Enemy/SmallEnemyDataSO")]


public class SmallEnemySO : EnemySO {}
