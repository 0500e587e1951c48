/*
 * Two Harmony patches on Character adjust incoming hits. The transpiler swaps the stagger timer
 * constant for a config value. The damage prefix reads the weapon and swing type codes that
 * AttackPatch appends to the status effect name and removes them unless a blocker may still need
 * them. It then scales the hit as a critical on a staggered target, as a flanking bonus from
 * behind, or as a pierce counter bonus on a target that is mid-attack.
 */
using CombatOverhaul.Utilities;
using HarmonyLib;
using System.Collections.Generic;
using System.Reflection.Emit;
using UnityEngine;

namespace CombatOverhaul.Patches
{
    [HarmonyPatch(typeof(Character))]
    class CharacterPatch
    {
        //Overwrites the stagger timer refresh value to an user accessible config setting
        [HarmonyTranspiler]
        [HarmonyPatch(nameof(Character.UpdateStagger))]
        static IEnumerable<CodeInstruction> UpdateStaggerTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            foreach (var instruction in instructions)
            {
                // Every 3f float constant in UpdateStagger gets the configured value.
                if (instruction.Is(OpCodes.Ldc_R4, 3f))
                {
                    instruction.operand = ConfigSettings.StaggerResetTimer.Value;
                }
            }
            return instructions;
        }

        //Handles bonus damage and effects for different attacks
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Character.RPC_Damage))]
        static public void RPC_DamagePrefix(Character __instance, ref HitData hit)
        {
            //Reads combat overhaul parameters from hit data
            string[] attackCode = CO_WeaponUtils.GetAttackCode(hit);
            // A hit with no attack code passes through unchanged.
            if (attackCode == null) return;
            // Hits without a readable weapon type and attack type are left to the normal damage
            // path.
            if (!int.TryParse(attackCode[0], out int weaponType)) return;
            if (!int.TryParse(attackCode[1], out int swingType)) return;

            // A blockable hit on a blocking target keeps its code for BlockAttack, which strips it.
            if (!__instance.IsBlocking() || !hit.m_blockable) CO_WeaponUtils.RemoveAttackCode(ref hit, attackCode[0], attackCode[1]);


            // The second code field is the numeric value of Attack.AttackType.
            Attack.AttackType attackType = (Attack.AttackType)swingType;


            // A staggered target takes the critical multiplier, which replaces any flanking or
            // counter check.
            if (__instance.IsStaggering()) hit.ApplyModifier(CO_WeaponUtils.GetCriticalBonus(weaponType));
            else
            {
                // m_dir points from the attacker toward the hit, so a positive dot with the
                // target's forward means the blow comes from behind. GetFlankingAngle is the
                // threshold: 0.5, for example, accepts about 60 degrees around directly behind.
                // Hits that already qualify as sneak attacks are excluded.
                bool isFlankingHit = attackType switch
                {
                    Attack.AttackType.Projectile => false,
                    Attack.AttackType.TriggerProjectile => false,
                    Attack.AttackType.Area => false,
                    _ => (weaponType == (int)CO_WeaponUtils.WeaponType.Knife || ConfigSettings.EnableCustomFlankingBonus.Value)
                    && !(hit.m_backstabBonus > 1f && __instance.m_baseAI != null && !__instance.m_baseAI.IsAlerted() && (Time.time - __instance.m_backstabTime) > 300f)
                    && Vector3.Dot(hit.m_dir, __instance.transform.forward) > CO_WeaponUtils.GetFlankingAngle(weaponType),
                };

                //Flanking
                if (isFlankingHit)
                {
                    float flankingMultiplier = CO_WeaponUtils.GetFlankingBonus(weaponType);
                    // Only multipliers above 1 are applied and shown with an effect.
                    if (flankingMultiplier > 1f)
                    {
                        hit.ApplyModifier(flankingMultiplier);
                        __instance.m_backstabHitEffects.Create(hit.m_point, Quaternion.identity, __instance.transform);
                    }
                }
                //Counter
                else if (__instance.InAttack())
                {
                    // A counter only boosts the pierce damage of a target that is mid-attack.
                    if (hit.m_damage.m_pierce > 0)
                    {
                        hit.m_damage.m_pierce *= ConfigSettings.CounterDamageBonus.Value;
                        __instance.m_backstabHitEffects.Create(hit.m_point, Quaternion.identity, __instance.transform);
                    }
                }
            }
        }
    }
}
