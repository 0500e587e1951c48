// Stand-in for the game's Attack: the fields the plugin reads, the dispatch of OnAttackTrigger and
// the helpers the plugin's replacements call. Animation and effects are left out. Not part of the
// plugin.
using System.Collections.Generic;
using UnityEngine;

public class Attack
{
    public enum AttackType
    {
        Horizontal,
        Vertical,
        Projectile,
        None,
        Area,
        TriggerProjectile,
    }

    public enum HitPointType
    {
        Average,
        First,
        Closest,
    }

    public class HitPoint
    {
        public GameObject go;
        public Vector3 avgPoint = Vector3.zero;
        public int count;
        public Vector3 firstPoint;
        public Collider collider;
        public Vector3 closestPoint;
        public float closestDistance = float.MaxValue;
    }

    public static int m_attackMask;
    public static int m_attackMaskTerrain;

    public Humanoid m_character;
    public ItemDrop.ItemData m_weapon;
    public ItemDrop.ItemData m_ammoItem;
    public CharacterAnimEvent m_animEvent = new CharacterAnimEvent();

    public AttackType m_attackType;
    public string m_attackAnimation = "";
    public float m_attackHeight = 0.5f;
    public float m_attackOffset;
    public float m_attackRange = 1.5f;
    public float m_attackAngle = 90f;
    public float m_attackRayWidth;
    public float m_attackHitNoise;
    public bool m_hitTerrain = true;
    public bool m_hitThroughWalls;
    public bool m_multiHit = true;
    public bool m_lowerDamagePerHit = true;
    public HitPointType m_hitPointtype;
    public Skills.SkillType m_specialHitSkill;
    public DestructibleType m_specialHitType;
    public DestructibleType m_resetChainIfHit;

    public float m_speedFactor = 0.2f;
    public float m_speedFactorRotation = 0.2f;
    public float m_damageMultiplier = 1f;
    public float m_forceMultiplier = 1f;
    public float m_staggerMultiplier = 1f;
    public int m_attackChainLevels;
    public int m_currentAttackCainLevel;
    public int m_nextAttackChainLevel;
    public float m_lastChainDamageMultiplier = 2f;

    public GameObject m_attackProjectile;
    public GameObject m_spawnOnTrigger;
    public float m_projectileVel = 10f;
    public float m_projectileVelMin = 2f;
    public float m_projectileAccuracy = 10f;
    public float m_projectileAccuracyMin = 20f;
    public int m_projectiles = 1;
    public bool m_destroyPreviousProjectile;
    public float m_launchAngle;
    public bool m_useCharacterFacing;
    public bool m_useCharacterFacingYAim;
    public float m_attackDrawPercentage;

    public EffectList m_triggerEffect = new EffectList();
    public EffectList m_hitEffect = new EffectList();
    public EffectList m_hitTerrainEffect = new EffectList();

    public void OnAttackTrigger()
    {
        switch (m_attackType)
        {
            case AttackType.Horizontal:
            case AttackType.Vertical:
                DoMeleeAttack();
                break;
            case AttackType.Area:
                DoAreaAttack();
                break;
            case AttackType.Projectile:
                FireProjectileBurst();
                break;
        }
    }

    /// <summary>
    /// The body is empty here, unlike the game's DoMeleeAttack, which looks for targets in front of
    /// the attacker and damages them.
    /// </summary>
    public void DoMeleeAttack()
    {
    }

    public void DoAreaAttack()
    {
    }

    /// <summary>
    /// The body is empty here, unlike the game's, which spawns the weapon's projectiles.
    /// </summary>
    public void FireProjectileBurst()
    {
    }

    public void Update(float dt)
    {
    }

    public ItemDrop.ItemData GetWeapon() => m_weapon;

    /// <summary>
    /// It always returns 1 here, unlike the game's, which grows with the attacking character's
    /// level.
    /// </summary>
    public float GetLevelDamageFactor() => 1f;

    /// <summary>
    /// This gives the character's own transform, unlike the game, which can use a named joint of
    /// the character's model as the origin.
    /// </summary>
    public Transform GetAttackOrigin() => m_character.transform;

    public void GetMeleeAttackDir(out Transform originJoint, out Vector3 attackDir)
    {
        originJoint = m_character.transform;
        attackDir = m_character.transform.forward;
    }

    public void GetProjectileSpawnPoint(out Vector3 spawnPoint, out Vector3 aimDir)
    {
        Transform transform = m_character.transform;
        spawnPoint = transform.position + Vector3.up * m_attackHeight + transform.forward;
        aimDir = transform.forward;
    }

    public void AddHitPoint(List<HitPoint> list, GameObject go, Collider collider, Vector3 point, float distance)
    {
        HitPoint hitPoint = list.Find(h => h.go == go);
        if (hitPoint == null)
        {
            hitPoint = new HitPoint { go = go, collider = collider, firstPoint = point };
            list.Add(hitPoint);
        }
        hitPoint.count++;
        hitPoint.avgPoint += point;
        if (distance < hitPoint.closestDistance)
        {
            hitPoint.closestPoint = point;
            hitPoint.closestDistance = distance;
        }
    }

    public void SpawnOnHitTerrain(Vector3 hitPoint, GameObject prefab)
    {
        Object.Instantiate(prefab, hitPoint, Quaternion.identity);
    }
}
