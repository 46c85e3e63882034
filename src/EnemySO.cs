/*
 * Stats and prefab shared by the enemy data asset types built on it.
 */
using UnityEngine;

public class EnemySO : ScriptableObject
{
    public int MaxHP;
    public float speed;
    public int attackValue;
    public float attackDistance;
    public float attackSpeed;


    public int experience;


    public GameObject enemyGameObject;




}
