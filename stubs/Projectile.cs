// Stand-in for the game's Projectile: it keeps its setup and hands its hit data to what it hits.
// Flight, effects and networking are left out. Not part of the plugin.
using UnityEngine;

public class Projectile : MonoBehaviour, IProjectile
{
    public Character m_owner;
    public Vector3 m_vel;
    public float m_hitNoise;
    public HitData m_hitData;
    public ItemDrop.ItemData m_weapon;
    public float m_backstabBonus = 1f;
    public float m_aoe;

    public void Setup(Character owner, Vector3 velocity, float hitNoise, HitData hitData, ItemDrop.ItemData item)
    {
        m_owner = owner;
        m_vel = velocity;
        m_hitNoise = hitNoise;
        m_hitData = hitData;
        m_weapon = item;
        if (hitData != null)
            m_backstabBonus = hitData.m_backstabBonus;
    }

    public void OnHit(Collider collider, Vector3 hitPoint, bool water)
    {
        bool hitCharacter = false;
        if (m_aoe > 0f)
        {
            bool didDamage = false;
            DoAOE(hitPoint, ref hitCharacter, ref didDamage);
            return;
        }
        GameObject hitObject = collider ? FindHitObject(collider) : null;
        IDestructible destructible = hitObject ? hitObject.GetComponent<IDestructible>() : null;
        if (destructible != null && IsValidTarget(destructible, ref hitCharacter))
        {
            m_hitData.m_point = hitPoint;
            destructible.Damage(m_hitData);
        }
    }

    public static GameObject FindHitObject(Collider collider) => collider.gameObject;

    /// <summary>
    /// Only the owner is rejected here, unlike the game's, which also rejects dodge-invincible
    /// targets and targets that are not enemies of a non-player owner.
    /// </summary>
    public bool IsValidTarget(IDestructible destructible, ref bool hitCharacter)
    {
        hitCharacter = destructible is Character;
        return destructible != (IDestructible)m_owner;
    }

    public void DoAOE(Vector3 hitPoint, ref bool hitCharacter, ref bool didDamage)
    {
        foreach (Collider collider in Physics.OverlapSphere(hitPoint, m_aoe, 0))
        {
            IDestructible destructible = FindHitObject(collider).GetComponent<IDestructible>();
            if (destructible != null && IsValidTarget(destructible, ref hitCharacter))
            {
                m_hitData.m_point = hitPoint;
                destructible.Damage(m_hitData);
                didDamage = true;
            }
        }
    }
}
