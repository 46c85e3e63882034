/*
 * Enemy type that uses EnemyBase's behaviour with nothing added.
 */
using UnityEngine;

public class SmallMaster : EnemyBase
{

}
