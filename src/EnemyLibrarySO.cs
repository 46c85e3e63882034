/*
 * Editor-made asset listing enemy rounds, each a list of enemy data assets paired with a count.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnemyLibrarySO", menuName = "Enemy/EnemyLibrarySO")]
public class EnemyLibrarySO : ScriptableObject
{
    [System.Serializable]
    public class EnemyRoundEntry
    {
        [SerializeField]public List<EnemyLibraryEntry> enemyList;
      

    }

    [System.Serializable]
    public class EnemyLibraryEntry
    {
        public EnemySO EnemyData;
        public int amout;
        /// <summary>
        /// Copies the reference and the count, so the copy shares the same EnemySO asset.
        /// </summary>
        public EnemyLibraryEntry(EnemyLibraryEntry other)
        {
            this.EnemyData = other.EnemyData;
            this.amout = other.amout;
        }

        public EnemyLibraryEntry()
        {
        }
    }

    public List<EnemyRoundEntry> enemyRoundList;
}
