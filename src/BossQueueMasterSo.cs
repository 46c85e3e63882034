/*
 * Enemy data asset type made from the Enemy/BossQueueMasterSO menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnemySo", menuName = "Enemy/BossQueueMasterSO")]


public class BossQueueMasterSo : EnemySO
{



}
