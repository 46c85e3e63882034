/*
 * Enemy type that uses EnemyBase's behaviour unchanged.
 */
using UnityEngine;

public class MiddleMaster : EnemyBase
{

}
