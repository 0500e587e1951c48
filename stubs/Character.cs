// Stand-in for the game's characters (Character, Humanoid, Player), their skills and AI, as the
// plugin calls them. Animation, effects and networking are left out. Not part of the plugin.
using System.Collections.Generic;
using UnityEngine;

public class Skills
{
    public enum SkillType
    {
        None = 0,
        Swords = 1,
        Knives = 2,
        Clubs = 3,
        Polearms = 4,
        Spears = 5,
        Blocking = 6,
        Axes = 7,
        Bows = 8,
        Pickaxes = 12,
        Sneak = 101,
    }
}

public class BaseAI
{
    public bool m_alerted;

    public bool IsAlerted() => m_alerted;

    /// <summary>
    /// This stub only tells players from non-players, unlike the game, which decides by faction.
    /// </summary>
    public static bool IsEnemy(Character a, Character b) => a.IsPlayer() != b.IsPlayer();
}

public class SEMan
{
    public void ModifyAttack(Skills.SkillType skill, ref HitData hitData)
    {
    }
}

public class Character : MonoBehaviour, IDestructible
{
    public float m_health = 100f;
    public float m_armor;
    public float m_staggerLimit = 50f;
    public float m_staggerDamage;
    public float m_staggerTimer;
    public bool m_staggering;

    public bool m_blocking;
    public bool m_inAttack;
    public bool m_dodgeInvincible;
    public bool m_running;
    public bool m_emoting;

    public BaseAI m_baseAI;
    public float m_backstabTime = -99999f;
    public EffectList m_backstabHitEffects = new EffectList();
    public bool m_staggerWhenBlocked = true;
    public SEMan m_seman = new SEMan();

    public Dictionary<Skills.SkillType, float> m_skillLevels = new Dictionary<Skills.SkillType, float>();
    public Dictionary<Skills.SkillType, float> m_skillGains = new Dictionary<Skills.SkillType, float>();

    public bool IsPlayer() => this is Player;
    public bool IsBlocking() => m_blocking;
    public bool InAttack() => m_inAttack;
    public bool IsDodgeInvincible() => m_dodgeInvincible;
    public bool IsRunning() => m_running;
    public bool InEmote() => m_emoting;
    public bool IsStaggering() => m_staggering;
    public SEMan GetSEMan() => m_seman;
    public DestructibleType GetDestructibleType() => DestructibleType.Character;

    public void Damage(HitData hit)
    {
        RPC_Damage(0L, hit);
    }

    public void RPC_Damage(long sender, HitData hit)
    {
        // Unlike the game's RPC_Damage, this one skips the dodge check on m_dodgeable with
        // IsDodgeInvincible and applies no damage resistances.
        bool blocked = hit.m_blockable && IsBlocking() && BlockAttack(hit, hit.GetAttacker());
        if (IsStaggering())
            hit.ApplyModifier(2f);
        if (hit.m_backstabBonus > 1f && m_baseAI != null && !m_baseAI.IsAlerted() && Time.time - m_backstabTime > 300f)
        {
            m_backstabTime = Time.time;
            hit.ApplyModifier(hit.m_backstabBonus);
        }
        hit.ApplyArmor(m_armor);
        m_health -= hit.GetTotalDamage();
        if (!blocked)
        {
            m_staggerDamage += hit.GetTotalDamage() * hit.m_staggerMultiplier;
            m_staggerTimer = 0f;
            if (m_staggerDamage >= m_staggerLimit)
                Stagger(hit.m_dir);
        }
    }

    public virtual bool BlockAttack(HitData hit, Character attacker) => false;

    public void UpdateStagger(float dt)
    {
        m_staggerTimer += dt;
        if (m_staggerTimer > 3f)
            m_staggerDamage = 0f;
    }

    public void Stagger(Vector3 forceDirection)
    {
        m_staggering = true;
    }

    public void RaiseSkill(Skills.SkillType skill, float value = 1f)
    {
        m_skillGains.TryGetValue(skill, out float gained);
        m_skillGains[skill] = gained + value;
    }

    public float GetSkillFactor(Skills.SkillType skill)
    {
        m_skillLevels.TryGetValue(skill, out float level);
        return level / 100f;
    }

    /// <summary>
    /// It returns the exact factor here, unlike the game's, which picks a random value around the
    /// skill level.
    /// </summary>
    public float GetRandomSkillFactor(Skills.SkillType skill) => GetSkillFactor(skill);

    public virtual void UseStamina(float stamina)
    {
    }

    public virtual bool HaveStamina(float amount = 0f) => true;

    public void AddNoise(float range)
    {
    }
}

public class Humanoid : Character
{
    public ItemDrop.ItemData m_rightItem;
    public ItemDrop.ItemData m_leftItem;
    public ItemDrop m_unarmedWeapon;
    public float m_blockTimer = -1f;
    public float m_blockStaminaDrain = 10f;
    public EffectList m_perfectBlockEffect = new EffectList();
    public float m_attackDrawTime = -1f;

    public ItemDrop.ItemData GetCurrentWeapon() => m_rightItem ?? m_unarmedWeapon?.m_itemData;

    public ItemDrop.ItemData GetCurrentBlocker() => m_leftItem ?? GetCurrentWeapon();

    /// <summary>
    /// It always returns false here, unlike the game's, which checks block timing and stamina and
    /// can block the hit.
    /// </summary>
    public override bool BlockAttack(HitData hit, Character attacker) => false;

    /// <summary>
    /// It always returns 0 here, unlike the game's, which reports how far a bow has been drawn.
    /// </summary>
    public float GetAttackDrawPercentage() => 0f;
}

public class Player : Humanoid
{
    public static Player m_localPlayer;

    public float m_stamina = 100f;
    public float m_maxStamina = 100f;
    public float m_staminaRegen = 6f;
    public float m_staminaRegenDelay = 1f;
    public float m_staminaRegenTimer;
    public float m_equipmentMovementModifier;

    public override void UseStamina(float v)
    {
        RPC_UseStamina(0L, v);
    }

    public void RPC_UseStamina(long sender, float v)
    {
        m_stamina = Mathf.Max(0f, m_stamina - v);
        m_staminaRegenTimer = m_staminaRegenDelay;
    }

    public override bool HaveStamina(float amount = 0f)
    {
        return m_stamina > amount;
    }

    public void UpdateStats(float dt)
    {
        if (m_staminaRegenTimer > 0f)
        {
            m_staminaRegenTimer -= dt;
            return;
        }
        float regen = m_staminaRegen * dt;
        if (IsBlocking())
            regen *= 0.8f;
        m_stamina = Mathf.Min(m_maxStamina, m_stamina + regen);
    }

    public float GetJogSpeedFactor() => 1f + m_equipmentMovementModifier;

    public bool AlwaysRotateCamera() => false;
}
