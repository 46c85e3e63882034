/*
 * Enemy type that uses EnemyBase's behaviour with no additions.
 */
using UnityEngine;

public class BossMaster : EnemyBase
{

}
