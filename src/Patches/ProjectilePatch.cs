using CombatOverhaul.Utilities;
using HarmonyLib;

using UnityEngine;

namespace CombatOverhaul.Patches
{
    [HarmonyPatch(typeof(Projectile))]
    internal class ProjectilePatch
    {
        /// <summary>
        /// Prefix that repeats the vanilla target check only to decide whether to award
        /// the Sneak skill; it returns void, so the original OnHit still runs.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Projectile.OnHit))]
        public static void OnHitPrefix(Projectile __instance, Collider collider, Vector3 hitPoint, bool water)
        {
            GameObject hitObject = collider ? Projectile.FindHitObject(collider) : null;
            IDestructible destructible = hitObject ? hitObject.GetComponent<IDestructible>() : null;
            bool awardSkill = false;
            bool wet = false;
            if (__instance.m_aoe > 0f)
            {
                // The original OnHit applies the area damage, so only the hit object is checked
                // here.
                awardSkill = destructible != null && __instance.IsValidTarget(destructible, ref wet);
            }
            else if (destructible != null)
            {
                if (!__instance.IsValidTarget(destructible, ref wet))
                {
                    return;
                }
                awardSkill = true;
            }
            // Mirrors the backstab rule: the owner must be a player, the projectile must have a
            // backstab bonus, and the target must be unalerted and not backstabbed in the last 300
            // seconds. The check runs before vanilla updates m_backstabTime.
            if (destructible is Character character && __instance.m_owner && awardSkill && __instance.m_owner.IsPlayer() && __instance.m_backstabBonus > 1f && character.m_baseAI != null && !character.m_baseAI.IsAlerted() && Time.time - character.m_backstabTime > 300f)
            {
                __instance.m_owner.RaiseSkill(Skills.SkillType.Sneak, 3f * ConfigSettings.SneakAttackXPModifier.Value);
            }
        }
    }
}
