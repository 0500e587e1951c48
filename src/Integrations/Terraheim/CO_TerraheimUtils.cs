/*
 * Adds two extra weapon kinds to the shared weapon tables. AddTerraheimData merges this class's
 * rotation, stagger and damage-type entries into CO_WeaponUtils. It then puts GetWeaponType at the
 * front of the checker list, so these items are classified before the vanilla name checks run.
 * Table values are copied from config when this class is first used.
 */
using CombatOverhaul.System;
using CombatOverhaul.Utilities;
using System;
using System.Collections.Generic;

namespace CombatOverhaul.Integrations.Terraheim
{
    internal class CO_TerraheimUtils
    {
        /// <summary>
        /// Codes start at 201 so they share the same int key space as the vanilla codes 100 to 111
        /// without colliding, and they stay three digits to fit the attack tag pattern.
        /// </summary>
        public enum WeaponType
        {
            Axehammer = 201,
            Halberd = 202,
        }

        /// <summary>
        /// Keys pair a type code with an animation name. An axehammer reuses the battleaxe primary
        /// value and the sledgehammer swing value.
        /// </summary>
        public static Dictionary<Tuple<int, string>, float> AttackRotationValues = new Dictionary<Tuple<int, string>, float>
        {
            // Halberd
            { new Tuple<int, string>((int)WeaponType.Halberd, "battleaxe_attack"), ConfigSettings.BattleaxesAttackRotationModifier.Value },
            { new Tuple<int, string>((int)WeaponType.Halberd, "battleaxe_secondary"), ConfigSettings.BattleaxesSpecialAttackRotationModifier.Value },

            // Axehammer
            { new Tuple<int, string>((int)WeaponType.Axehammer, "battleaxe_attack"), ConfigSettings.BattleaxesAttackRotationModifier.Value },
            { new Tuple<int, string>((int)WeaponType.Axehammer, "swing_sledge"), ConfigSettings.SledgehammersAttackRotationModifier.Value },
        };

        public static Dictionary<Tuple<int, string>, float> AttackStaggerValues = new Dictionary<Tuple<int, string>, float>
        {
            // Halberd
            { new Tuple<int, string>((int)WeaponType.Halberd, "battleaxe_attack"), ConfigSettings.BattleaxesStaggerBonus.Value },
            { new Tuple<int, string>((int)WeaponType.Halberd, "battleaxe_secondary"), ConfigSettings.BattleaxesSpecialStaggerBonus.Value },
            
            // Axehammer
            { new Tuple<int, string>((int)WeaponType.Axehammer, "battleaxe_attack"), ConfigSettings.BattleaxesStaggerBonus.Value },
            { new Tuple<int, string>((int)WeaponType.Axehammer, "swing_sledge"), ConfigSettings.SledgesStaggerBonus.Value },
        };

        /// <summary>
        /// For the axehammer sledge swing, blunt and the five elemental factors are 1 and the other
        /// physical factors 0. The halberd special uses the same layout with pierce instead of
        /// blunt.
        /// </summary>
        public static Dictionary<Tuple<int, string>, HitData.DamageTypes> AttackDamageType = new Dictionary<Tuple<int, string>, HitData.DamageTypes>
        {
            // Axehammer
            { new Tuple<int, string>((int)WeaponType.Axehammer, "swing_sledge"), new HitData.DamageTypes {
                m_blunt = 1.0f,
                m_slash = 0.0f,
                m_pierce = 0.0f,
                m_chop = 0.0f,
                m_pickaxe = 0.0f,
                m_fire = 1.0f,
                m_frost = 1.0f,
                m_lightning = 1.0f,
                m_poison = 1.0f,
                m_spirit = 1.0f,
            } },
            // Halberd
            { new Tuple<int, string>((int)WeaponType.Halberd, "battleaxe_secondary"), new HitData.DamageTypes {
                m_blunt = 0.0f,
                m_slash = 0.0f,
                m_pierce = 1.0f,
                m_chop = 0.0f,
                m_pickaxe = 0.0f,
                m_fire = 1.0f,
                m_frost = 1.0f,
                m_lightning = 1.0f,
                m_poison = 1.0f,
                m_spirit = 1.0f,
            } },
        };

        public static void AddTerraheimData()
        {
            // After merging, lookups in CO_WeaponUtils by (type code, animation) can find these
            // entries.
            CO_WeaponUtils.AttackRotationValues.Merge(AttackRotationValues);
            CO_WeaponUtils.AttackStaggerValues.Merge(AttackStaggerValues);
            CO_WeaponUtils.AttackDamageType.Merge(AttackDamageType);
            
            // Index 0 matters. The vanilla checker tests "_sledge" before "_battleaxe", so an
            // axehammer would otherwise come back as Sledge (104). A halberd would come back as
            // Battleaxe (108).
            CO_WeaponUtils.WeaponTypeCheckers.Insert(0, GetWeaponType);
        }

        /// <summary>
        /// Returning None (100) for other items lets the checker loop move on to the vanilla
        /// checker.
        /// </summary>
        public static int GetWeaponType(ItemDrop.ItemData itemData)
        {
            if (IsAxehammer(itemData))
                return (int)WeaponType.Axehammer;
            else if (IsHalberd(itemData))
                return (int)WeaponType.Halberd;
            else
                return (int)CO_WeaponUtils.WeaponType.None;
        }

        public static bool IsAxehammer(ItemDrop.ItemData itemData)
        {
            // Both substrings must be present.
            return itemData.m_shared.m_name.Contains("_battleaxe")
                && itemData.m_shared.m_name.Contains("_sledge");
        }

        public static bool IsHalberd(ItemDrop.ItemData itemData)
        {
            // This is tested after IsAxehammer, so a name that also contains "_sledge" is
            // classified as an axehammer.
            return itemData.m_shared.m_name.Contains("_battleaxe_silver");
        }
    }
}
