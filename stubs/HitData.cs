// Stand-in for the game's HitData and its DamageTypes, as the plugin calls them. Not part of the
// plugin.
using UnityEngine;

public class HitData
{
    public struct DamageTypes
    {
        public float m_blunt;
        public float m_slash;
        public float m_pierce;
        public float m_chop;
        public float m_pickaxe;
        public float m_fire;
        public float m_frost;
        public float m_lightning;
        public float m_poison;
        public float m_spirit;

        public void Modify(float multiplier)
        {
            m_blunt *= multiplier;
            m_slash *= multiplier;
            m_pierce *= multiplier;
            m_chop *= multiplier;
            m_pickaxe *= multiplier;
            m_fire *= multiplier;
            m_frost *= multiplier;
            m_lightning *= multiplier;
            m_poison *= multiplier;
            m_spirit *= multiplier;
        }

        public void Add(DamageTypes other, float multiplier = 1f)
        {
            m_blunt += other.m_blunt * multiplier;
            m_slash += other.m_slash * multiplier;
            m_pierce += other.m_pierce * multiplier;
            m_chop += other.m_chop * multiplier;
            m_pickaxe += other.m_pickaxe * multiplier;
            m_fire += other.m_fire * multiplier;
            m_frost += other.m_frost * multiplier;
            m_lightning += other.m_lightning * multiplier;
            m_poison += other.m_poison * multiplier;
            m_spirit += other.m_spirit * multiplier;
        }

        public float GetTotalBlockableDamage()
        {
            return m_blunt + m_slash + m_pierce + m_fire + m_frost + m_lightning + m_poison + m_spirit;
        }

        public float GetTotalDamage() => GetTotalBlockableDamage() + m_chop + m_pickaxe;

        /// <summary>
        /// The damage left after armour: dmg × Clamp01(dmg / (ac × 4)), or dmg − ac where ac is
        /// under half the damage.
        /// </summary>
        public static float ApplyArmor(float dmg, float ac)
        {
            float result = Mathf.Clamp01(dmg / (ac * 4f)) * dmg;
            if (ac < dmg / 2f)
                result = dmg - ac;
            return result;
        }
    }

    public DamageTypes m_damage;
    public Vector3 m_point;
    public Vector3 m_dir;
    public string m_statusEffect = "";
    public float m_pushForce;
    public float m_backstabBonus = 1f;
    public float m_staggerMultiplier = 1f;
    public bool m_blockable;
    public bool m_dodgeable;
    public Skills.SkillType m_skill;
    public int m_toolTier;
    public Collider m_hitCollider;
    public Character m_attacker;

    public void SetAttacker(Character attacker)
    {
        // This stub keeps a reference to the character, unlike the game, which stores the
        // attacker's network id.
        m_attacker = attacker;
    }

    public Character GetAttacker() => m_attacker;

    public void ApplyModifier(float multiplier)
    {
        m_damage.Modify(multiplier);
    }

    public float GetTotalDamage() => m_damage.GetTotalDamage();

    public float GetTotalBlockableDamage() => m_damage.GetTotalBlockableDamage();

    /// <summary>
    /// Scales the blockable damage down to what is left after the blocked amount.
    /// </summary>
    public void BlockDamage(float damage)
    {
        float total = GetTotalBlockableDamage();
        if (total <= 0f)
            return;
        float chop = m_damage.m_chop;
        float pickaxe = m_damage.m_pickaxe;
        m_damage.Modify(Mathf.Max(0f, total - damage) / total);
        m_damage.m_chop = chop;
        m_damage.m_pickaxe = pickaxe;
    }

    public void ApplyArmor(float ac)
    {
        float total = GetTotalDamage();
        if (total <= 0f)
            return;
        // This stub sums and scales chop and pickaxe damage along with the rest, unlike the game,
        // which applies armour only to the blockable types.
        ApplyModifier(DamageTypes.ApplyArmor(total, ac) / total);
    }
}
