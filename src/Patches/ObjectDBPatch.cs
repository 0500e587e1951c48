/*
 * Runs after the object database rebuilds its item hashes, walking every registered item prefab
 * and overwriting stats on weapons. Rotation speed and stagger multipliers come from lookup
 * tables. Each is keyed by the weapon type number paired with an attack's animation name,
 * separately for primary and secondary attacks, and left unchanged when no entry exists.
 * Battleaxes get a configured movement modifier, and swords get a configured secondary attack
 * damage multiplier, with both written into the item's m_shared data.
 */
using CombatOverhaul.Utilities;

using HarmonyLib;

using System;

using UnityEngine;

namespace CombatOverhaul.Patches
{
    [HarmonyPatch(typeof(ObjectDB))]
    internal class ObjectDbPatch
    {
        [HarmonyPostfix]
        [HarmonyPatch(nameof(ObjectDB.UpdateItemHashes))]
        public static void UpdateItemHashesPostfix(ObjectDB __instance)
        {
            foreach (GameObject item in __instance.m_items)
            {
                ItemDrop itemDrop = item.GetComponent<ItemDrop>();
                // Only weapons are changed. The four calls write distinct fields, so their order
                // has no effect on the result.
                if (itemDrop.m_itemData.IsWeapon())
                {
                    ApplyWeaponStaggerStatChanges(itemDrop);
                    ApplyWeaponRotationStatChanges(itemDrop);
                    ApplyWeaponMovementStatChanges(itemDrop);
                    ApplyWeaponDamageStatChanges(itemDrop);
                }
            }
        }
        private static void ApplyWeaponRotationStatChanges(ItemDrop itemDrop)
        {
            // Tuple equality compares by value, so a newly built tuple finds an entry stored under
            // the same weapon type and animation name.
            Tuple<int, string> attackTuple = new Tuple<int, string>(itemDrop.m_itemData.GetWeaponType(), itemDrop.m_itemData.m_shared.m_attack.m_attackAnimation);
            if (CO_WeaponUtils.AttackRotationValues.TryGetValue(attackTuple, out float rotation))
                itemDrop.m_itemData.m_shared.m_attack.m_speedFactorRotation = rotation;

            // The secondary attack is keyed by its own animation, so it can get a different value,
            // or none.
            attackTuple = new Tuple<int, string>(itemDrop.m_itemData.GetWeaponType(), itemDrop.m_itemData.m_shared.m_secondaryAttack.m_attackAnimation);
            if (CO_WeaponUtils.AttackRotationValues.TryGetValue(attackTuple, out float rotationSecondary))
                itemDrop.m_itemData.m_shared.m_secondaryAttack.m_speedFactorRotation = rotationSecondary;
        }
        private static void ApplyWeaponStaggerStatChanges(ItemDrop itemDrop)
        {
            Tuple<int, string> attackTuple = new Tuple<int, string>(itemDrop.m_itemData.GetWeaponType(), itemDrop.m_itemData.m_shared.m_attack.m_attackAnimation);
            // A missing key leaves the weapon's existing stagger multiplier as it was.
            if (CO_WeaponUtils.AttackStaggerValues.TryGetValue(attackTuple, out float stagger))
                itemDrop.m_itemData.m_shared.m_attack.m_staggerMultiplier = stagger;

            attackTuple = new Tuple<int, string>(itemDrop.m_itemData.GetWeaponType(), itemDrop.m_itemData.m_shared.m_secondaryAttack.m_attackAnimation);
            if (CO_WeaponUtils.AttackStaggerValues.TryGetValue(attackTuple, out float staggerSecondary))
                itemDrop.m_itemData.m_shared.m_secondaryAttack.m_staggerMultiplier = staggerSecondary;
        }
        private static void ApplyWeaponMovementStatChanges(ItemDrop itemDrop)
        {
            // The configured value replaces the battleaxe's modifier outright rather than adding
            // to it.
            if (itemDrop.m_itemData.IsBattleaxe())
                itemDrop.m_itemData.m_shared.m_movementModifier = ConfigSettings.BattleaxesMovementSpeedModifier.Value;
        }
        private static void ApplyWeaponDamageStatChanges(ItemDrop itemDrop)
        {
            // Only the secondary attack's multiplier is set; the primary attack keeps its own.
            if (itemDrop.m_itemData.IsSword())
                itemDrop.m_itemData.m_shared.m_secondaryAttack.m_damageMultiplier = ConfigSettings.SwordsSpecialDamage.Value;
        }
    }
}
