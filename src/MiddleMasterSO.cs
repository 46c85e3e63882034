/*
 * Enemy data asset type made from the Enemy/MiddleMasterSO menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemySO", menuName = "Enemy/MiddleMasterSO")]


public class MiddleMasterSO : EnemySO
{



}
