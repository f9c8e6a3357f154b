/*
 * Asset describing one enemy type: score, speed band, attack and building settings, damage to
 * resources, loot entries and health flags.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[CreateAssetMenu(fileName = "Enemy Data", menuName = "Database/Enemy Data", order = 0)]
public class EnemyData : ScriptableObject
{
    [System.Serializable]
    public class LootTable
    {
        /// <summary>
        /// Each loot entry pairs a currency type with an amount and a chance value.
        /// </summary>
        public GlobalData.Currencies.Type       item;
        public int      amount;
        public float    chance;
    }
    
    [System.Serializable]
    public class AttackSettings
    {
        public bool attackInGround;
        /// <summary>
        /// Field defaults seed newly created assets: attacking in air is on and attackInterval
        /// starts at 2.
        /// </summary>
        public bool attackInAir = true;
        public string groundAttackSpot;
        public float attackRate;
        public float attackInterval = 2f;
        public int attackCount;
        public Vector2       attackForce;
        public GameObject    attackProjectile;
    }
    
    [System.Serializable]
    public class BuildSettings
    {
        public bool builder;
        public GameObject   buildObject;
        public int          buildSpeed = 1;
    }
    
    /// <summary>
    /// Unity stores enum fields as integers, so reordering members changes the speed of existing
    /// assets; COUNT follows the five speeds and equals 5.
    /// </summary>
    public enum EnemySpeed
    {
        VERY_SLOW,
        SLOW,
        NORMAL,
        FAST,
        VERY_FAST,
        
        COUNT
    }
    
    public string name;
    public string descriptionTextID;
    public int score;
    public EnemySpeed    speed;
    public AttackSettings attackSettings;
    public BuildSettings buildSettings;
    public int resourceDamage;
    public Sprite icon;
    public List<LootTable> lootTable;
    
    // Health
    public int life;
    public bool shielded;
    public bool flying;
    public GlobalData.Gnomepedia.EnemyType enemyType;
}
