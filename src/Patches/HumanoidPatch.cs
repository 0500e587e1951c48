/*
 * Replaces the game's shield block and draw-percentage logic for humanoids with Harmony prefixes
 * that set __result and return false on every path, so the original methods are skipped.
 * BlockAttack reads an attack code pair off the hit to learn the attack type, picks a front
 * protection arc for regular or tower shields, and rejects hits from outside it. It then drains
 * stamina, reduces damage, decides who staggers or is pushed, wears durability and raises the
 * Blocking skill. GetAttackDrawPercentage recomputes draw progress from elapsed draw time and a
 * hold duration shortened by skill and config values.
 */
using CombatOverhaul.Utilities;

using HarmonyLib;

using UnityEngine;

namespace CombatOverhaul.Patches
{
    [HarmonyPatch(typeof(Humanoid))]
    internal class HumanoidPatch
    {
        /// <summary>
        /// __result is false only when no blocker is equipped or the hit comes from outside the
        /// front arc. Every hit that gets past those checks returns true, even when stamina runs
        /// out and the defender is staggered.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Humanoid.BlockAttack))]
        public static bool BlockAttackPrefix(Humanoid __instance, HitData hit, Character attacker, ref bool __result)
        {
            // Without attack codes the type stays Horizontal, which lets a perfect block keep
            // shouldBlockAlert below.
            string[] attackCodes = hit.GetAttackCode();
            Attack.AttackType attackType = Attack.AttackType.Horizontal;

            CO_Logging.LogInfo($"SE: {hit.m_statusEffect}");

            if (attackCodes != null)
            {
                CO_WeaponUtils.RemoveAttackCode(ref hit, attackCodes[0], attackCodes[1]);
                // If parsing fails, attackTypeInt is 0 and the cast yields whichever AttackType
                // has value 0.
                int.TryParse(attackCodes[1], out int attackTypeInt);

                attackType = (Attack.AttackType)attackTypeInt;
            }

            ItemDrop.ItemData currentBlocker = __instance.GetCurrentBlocker();
            if (currentBlocker == null)
            {
                __result = false;
                return false;
            }

            // The two branches below cover every case, so this value is always overwritten.
            float shieldProtectionArc = 0.707f; // DEFAULT SHIELD
            bool towerShield = currentBlocker.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Shield;
            bool ranWithTowerShield = false;
            // Any item of type Shield sets towerShield, but only a shield with a movement modifier
            // below -0.05 takes the tower branch. For example, -0.2 uses TowerShieldProtectionArc
            // and sets ranWithTowerShield, while -0.05 or a non-shield blocker uses
            // ShieldProtectionArc.
            if (!towerShield || currentBlocker.m_shared.m_movementModifier >= -0.05f)
            {
                shieldProtectionArc = ConfigSettings.ShieldProtectionArc.Value; //REGULAR SHEILD
            }
            else if (towerShield)
            {
                shieldProtectionArc = ConfigSettings.TowerShieldProtectionArc.Value; //TOWER SHIELD
                ranWithTowerShield = true;
            }
            // A dot product of hit direction with forward above -arc means the hit is outside the
            // protected front cone. With arc 0.707 about 45 degrees each side is covered. Such
            // hits are not blocked.
            if (Vector3.Dot(hit.m_dir, __instance.transform.forward) > -(shieldProtectionArc)) // FRONT ARC
            {
                __result = false;
                return false;
            }

            // A perfect block needs a timed block bonus above 1 and a block timer, other than -1,
            // below ParryTimeWindow.
            bool perfectBlock = currentBlocker.m_shared.m_timedBlockBonus > 1f && __instance.m_blockTimer != -1f && __instance.m_blockTimer < ConfigSettings.ParryTimeWindow.Value;
            bool shouldBlockAlert = true;
            float blockSkill = __instance.GetSkillFactor(Skills.SkillType.Blocking);
            float blockPower = currentBlocker.GetBlockPower(blockSkill);
            if (perfectBlock)
            {
                blockPower *= currentBlocker.m_shared.m_timedBlockBonus;
                // Other attack types clear shouldBlockAlert. That stops the attacker stagger
                // unless EnableRemoteParry is set, and it enables the deflection pushback further
                // down.
                shouldBlockAlert = attackType == Attack.AttackType.Horizontal || attackType == Attack.AttackType.Vertical;

            }
            float totalBlockableDamage = hit.GetTotalBlockableDamage();
            float blockedDamage = Mathf.Min(totalBlockableDamage, blockPower);
            // Progress is the share of block power used. For example, 30 blockable damage against
            // 60 power gives 0.5, which halves both stamina drain and durability drain. Damage
            // above the block power gives 1.
            float blockingDamageProgress = Mathf.Clamp01(blockedDamage / blockPower);
            float staminaDrain = __instance.m_blockStaminaDrain * blockingDamageProgress;

            if (ranWithTowerShield)
            {
                staminaDrain *= 0.6f; // 40% STAMINA REDUCTION
            }
            __instance.UseStamina(staminaDrain);

            // When HaveStamina is false after the drain, no damage is reduced and the defender is
            // staggered below.
            bool damageBlocked = __instance.HaveStamina();
            bool shouldPush = damageBlocked && blockPower >= totalBlockableDamage;
            bool shouldStagger = ranWithTowerShield && blockPower < totalBlockableDamage;
            if (damageBlocked)
            {
                // A successful block clears the hit's status effect name.
                hit.m_statusEffect = "";
                if (ranWithTowerShield)
                {
                    // Tower shields block all blockable damage, even above blockPower. Other
                    // blockers block at most blockPower.
                    hit.BlockDamage(totalBlockableDamage);
                    DamageText.instance.ShowText(DamageText.TextType.Blocked, hit.m_point + Vector3.up * 0.5f, totalBlockableDamage);
                }
                else
                {
                    hit.BlockDamage(blockedDamage);
                    DamageText.instance.ShowText(DamageText.TextType.Blocked, hit.m_point + Vector3.up * 0.5f, blockedDamage);
                }
            }
            if (shouldStagger)
            {
                // A tower shield pays overflow damage in stamina instead of staggering outright.
                // For example, 80 damage against 50 power costs another 30 stamina, and the block
                // fails only if stamina is then gone.
                staminaDrain = totalBlockableDamage - blockPower;
                __instance.UseStamina(staminaDrain);
                damageBlocked = __instance.HaveStamina();
            }

            // A tower shield that keeps its stamina never staggers here. A regular blocker
            // staggers when overpowered or out of stamina.
            if (!damageBlocked || (!shouldPush && !ranWithTowerShield))
            {
                __instance.Stagger(hit.m_dir);
            }

            if (currentBlocker.m_shared.m_useDurability)
            {

                float durability = currentBlocker.m_shared.m_useDurabilityDrain * blockingDamageProgress;
                currentBlocker.m_durability -= durability;

            }

            // A parry raises Blocking twice as much as a plain block.
            __instance.RaiseSkill(Skills.SkillType.Blocking, perfectBlock ? 2f : 1f);

            currentBlocker.m_shared.m_blockEffect.Create(hit.m_point, Quaternion.identity);
            // Attacker feedback needs a parry that fully absorbed the damage with stamina left.
            if (attacker && perfectBlock && shouldPush)
            {
                __instance.m_perfectBlockEffect.Create(hit.m_point, Quaternion.identity);
                if (attacker.m_staggerWhenBlocked && (shouldBlockAlert || ConfigSettings.EnableRemoteParry.Value))
                {
                    attacker.Stagger(-hit.m_dir);
                }
            }
            if (shouldPush)
            {
                // For example, progress 1 gives 0.5, or 0.25 with a tower shield. The attacker's
                // pushback then uses the remainder, 1 minus this value.
                float pushDamageMultiplier = Mathf.Clamp01(blockingDamageProgress * 0.5f); // PARRY DAMAGE REDUCTION
                if (ranWithTowerShield)
                {
                    pushDamageMultiplier *= 0.5f; // TOWER SHIELD DAMAGE REDUCTION
                }
                hit.m_pushForce *= pushDamageMultiplier;
                if (attacker && perfectBlock)
                {
                    HitData pushbackHitData = new HitData();
                    pushbackHitData.m_pushForce = currentBlocker.GetDeflectionForce() * (1 - pushDamageMultiplier) * (shouldBlockAlert ? 0 : 1);
                    pushbackHitData.m_dir = attacker.transform.position - __instance.transform.position;
                    // The direction is flattened before normalizing, so the pushback is purely
                    // horizontal.
                    pushbackHitData.m_dir.y = 0f;
                    pushbackHitData.m_dir.Normalize();
                    attacker.Damage(pushbackHitData);
                }
            }
            __result = true;
            return false;
        }

        [HarmonyPrefix]
        [HarmonyPatch(nameof(Humanoid.GetAttackDrawPercentage))]
        public static bool GetAttackDrawPercentagePrefix(Humanoid __instance, ref float __result)
        {
            ItemDrop.ItemData currentWeapon = __instance.GetCurrentWeapon();
            // Without a minimum hold duration or an active draw, the result is 0.
            if (currentWeapon != null && currentWeapon.m_shared.m_holdDurationMin > 0f && __instance.m_attackDrawTime > 0f)
            {
                float skillFactor = __instance.GetSkillFactor(currentWeapon.m_shared.m_skillType);
                float drawDuration = currentWeapon.m_shared.m_holdDurationMin;
                if(currentWeapon.m_shared.m_skillType == Skills.SkillType.Bows)
                {
                    // Bows lose a flat BaseDrawSpeed from their hold time. If that drops the
                    // duration to zero or below, the draw counts as full.
                    drawDuration -= ConfigSettings.BaseDrawSpeed.Value;
                }
                // For example, hold 2, BaseDrawSpeed 0.5, skill factor 0.5 and multiplier 1 give
                // (2-0.5)/(1+0.5) = 1.0, so a draw time of 0.5 yields 0.5.
                float drawDurationWithSkill = drawDuration / (1f + skillFactor * ConfigSettings.DrawSpeedSkillFactorMultiplier.Value);
                if (drawDurationWithSkill <= 0f)
                {
                    __result = 1f;
                    return false;
                }
                __result = Mathf.Clamp01(__instance.m_attackDrawTime / drawDurationWithSkill);
                return false;
            }
            else
            {
                __result = 0f;
                return false;
            }
        }
    }
}
