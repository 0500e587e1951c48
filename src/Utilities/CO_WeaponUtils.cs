/*
 * Classifies items by substrings of their shared name into int type codes. It also holds per-type
 * and per-(type, animation) tables of rotation, stagger, damage-type, critical and flanking
 * values, copied from config when the class initializes. GetWeaponType tries each entry in
 * WeaponTypeCheckers in order and keeps the first non-None code, so other modules can add checkers
 * ahead of the vanilla one. AttackToCode builds a "{CO_type_attackType}" tag. GetAttackCode finds
 * such a tag in a HitData status-effect string and returns its two numbers, and RemoveAttackCode
 * deletes it. The bonus getters fall back to fixed defaults for types with no entry.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace CombatOverhaul.Utilities
{
    internal static class CO_WeaponUtils
    {
        /// <summary>
        /// Codes start at 100, so every code is three digits, which the GetAttackCode pattern
        /// requires. None is 100, not 0.
        /// </summary>
        public enum WeaponType
        {
            None = 100,
            Sword = 101,
            Knife = 102,
            Club = 103,
            Sledge = 104,
            Polearm = 105,
            Spear = 106,
            Axe = 107,
            Battleaxe = 108,
            Bow = 109,
            Pickaxe = 110,
            Torch = 111,
        }
        
        // weaponType and animationName, rotation
        // angle in euler degrees
        public static Dictionary<Tuple<int, string>, float> AttackRotationValues = new Dictionary<Tuple<int, string>, float>
        {
            // Swords
            { new Tuple<int, string>((int)WeaponType.Sword, "swing_longsword"), ConfigSettings.SwordsAttackRotationModifier.Value },
            { new Tuple<int, string>((int)WeaponType.Sword, "sword_secondary"), ConfigSettings.SwordsSpecialAttackRotationModifier.Value },
            
            // Knives
            { new Tuple<int, string>((int)WeaponType.Knife, "knife_stab"), ConfigSettings.KnivesAttackRotationModifier.Value },
            { new Tuple<int, string>((int)WeaponType.Knife, "knife_secondary"), ConfigSettings.KnivesSpecialAttackRotationModifier.Value },
            
            // Clubs
            { new Tuple<int, string>((int)WeaponType.Club, "swing_longsword"), ConfigSettings.ClubsAttackRotationModifier.Value },
            { new Tuple<int, string>((int)WeaponType.Club, "mace_secondary"), ConfigSettings.ClubsSpecialAttackRotationModifier.Value },
            
            // Sledgehammers
            { new Tuple<int, string>((int)WeaponType.Sledge, "swing_sledge"), ConfigSettings.SledgehammersAttackRotationModifier.Value },
            
            // Polearms
            { new Tuple<int, string>((int)WeaponType.Polearm, "atgeir_attack"), ConfigSettings.PolearmsAttackRotationModifier.Value },
            { new Tuple<int, string>((int)WeaponType.Polearm, "atgeir_secondary"), ConfigSettings.PolearmsSpecialAttackRotationModifier.Value },
            
            // Spears
            { new Tuple<int, string>((int)WeaponType.Spear, "spear_poke"), ConfigSettings.SpearsAttackRotationModifier.Value },
            { new Tuple<int, string>((int)WeaponType.Spear, "spear_throw"), ConfigSettings.SpearsSpecialAttackRotationModifier.Value },
            
            // Axes
            { new Tuple<int, string>((int)WeaponType.Axe, "swing_axe"), ConfigSettings.AxesAttackRotationModifier.Value },
            
            // Battleaxes
            { new Tuple<int, string>((int)WeaponType.Battleaxe, "battleaxe_attack"), ConfigSettings.BattleaxesAttackRotationModifier.Value },
            { new Tuple<int, string>((int)WeaponType.Battleaxe, "battleaxe_secondary"), ConfigSettings.BattleaxesSpecialAttackRotationModifier.Value },
            
            // Pickaxes
            { new Tuple<int, string>((int)WeaponType.Pickaxe, "swing_pickaxe"), ConfigSettings.PickaxesAttackRotationModifier.Value },
            
            // Torches
            { new Tuple<int, string>((int)WeaponType.Torch, "swing_longsword"), ConfigSettings.ClubsAttackRotationModifier.Value },
        };
        
        /// <summary>
        /// Keyed like the rotation table. Bow has a stagger entry but no rotation entry, and Torch
        /// reuses the club stagger value. Values are copied once, so config changes after
        /// initialization are not seen here.
        /// </summary>
        public static Dictionary<Tuple<int, string>, float> AttackStaggerValues = new Dictionary<Tuple<int, string>, float>
        {
            // Swords
            { new Tuple<int, string>((int)WeaponType.Sword, "swing_longsword"), ConfigSettings.SwordsStaggerBonus.Value },
            { new Tuple<int, string>((int)WeaponType.Sword, "sword_secondary"), ConfigSettings.SwordsSpecialStaggerBonus.Value },
            
            // Knives
            { new Tuple<int, string>((int)WeaponType.Knife, "knife_stab"), ConfigSettings.KnivesStaggerBonus.Value },
            { new Tuple<int, string>((int)WeaponType.Knife, "knife_secondary"), ConfigSettings.KnivesSpecialStaggerBonus.Value },
            
            // Clubs
            { new Tuple<int, string>((int)WeaponType.Club, "swing_longsword"), ConfigSettings.ClubsStaggerBonus.Value },
            { new Tuple<int, string>((int)WeaponType.Club, "mace_secondary"), ConfigSettings.ClubsSpecialStaggerBonus.Value },
            
            // Sledgehammers
            { new Tuple<int, string>((int)WeaponType.Sledge, "swing_sledge"), ConfigSettings.SledgesStaggerBonus.Value },
            
            // Polearms
            { new Tuple<int, string>((int)WeaponType.Polearm, "atgeir_attack"), ConfigSettings.PolearmsStaggerBonus.Value },
            { new Tuple<int, string>((int)WeaponType.Polearm, "atgeir_secondary"), ConfigSettings.PolearmsSpecialStaggerBonus.Value },
            
            // Spears
            { new Tuple<int, string>((int)WeaponType.Spear, "spear_poke"), ConfigSettings.SpearsStaggerBonus.Value },
            { new Tuple<int, string>((int)WeaponType.Spear, "spear_throw"), ConfigSettings.SpearsSpecialStaggerBonus.Value },
            
            // Axes
            { new Tuple<int, string>((int)WeaponType.Axe, "swing_axe"), ConfigSettings.AxesStaggerBonus.Value },
            
            // Battleaxes
            { new Tuple<int, string>((int)WeaponType.Battleaxe, "battleaxe_attack"), ConfigSettings.BattleaxesStaggerBonus.Value },
            { new Tuple<int, string>((int)WeaponType.Battleaxe, "battleaxe_secondary"), ConfigSettings.BattleaxesSpecialStaggerBonus.Value },
            
            // Bows
            { new Tuple<int, string>((int)WeaponType.Bow, "bow_fire"), ConfigSettings.BowsStaggerBonus.Value },
            
            // Pickaxes
            { new Tuple<int, string>((int)WeaponType.Pickaxe, "swing_pickaxe"), ConfigSettings.PickaxesStaggerBonus.Value },
            
            // Torches
            { new Tuple<int, string>((int)WeaponType.Torch, "swing_longsword"), ConfigSettings.ClubsStaggerBonus.Value },
        };

        public static ItemDrop.ItemData co_playerAttackWeapon = null;
        
        // hard-coding damages so that we don't need to bother with player levels using DamageTypes.Add()
        // weaponType and animationName, damageTypes
        public static Dictionary<Tuple<int, string>, HitData.DamageTypes> AttackDamageType = new Dictionary<Tuple<int, string>, HitData.DamageTypes>
        {
            // Swords
            { new Tuple<int, string>((int)WeaponType.Sword, "sword_secondary"), new HitData.DamageTypes {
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
            
            // Polearms
            { new Tuple<int, string>((int)WeaponType.Polearm, "atgeir_secondary"), new HitData.DamageTypes {
                m_blunt = 0.0f,
                m_slash = 1.0f,
                m_pierce = 0.0f,
                m_chop = 0.0f,
                m_pickaxe = 0.0f,
                m_fire = 1.0f,
                m_frost = 1.0f,
                m_lightning = 1.0f,
                m_poison = 1.0f,
                m_spirit = 1.0f,
            } },
            
            // Battleaxe
            { new Tuple<int, string>((int)WeaponType.Battleaxe, "battleaxe_secondary"), new HitData.DamageTypes {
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
        };

        /// <summary>
        /// These are full multipliers, for example a knife defaults to 3.0. All config values apply
        /// only when EnableCustomCriticalBonus is on. Torch has no entry, so lookups for it fall
        /// back.
        /// </summary>
        public static Dictionary<int, float> WeaponCriticalBonuses = new Dictionary<int, float>
        {
            { (int)WeaponType.Sword, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.SwordsCriticalBonus.Value : 2.2f },
            { (int)WeaponType.Knife, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.KnivesCriticalBonus.Value : 3.0f },
            { (int)WeaponType.Club, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.ClubsCriticalBonus.Value : 2.0f },
            { (int)WeaponType.Sledge, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.SledgehammersCriticalBonus.Value : 2.0f },
            { (int)WeaponType.Polearm, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.PolearmsCriticalBonus.Value : 2.0f },
            { (int)WeaponType.Spear, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.SpearsCriticalBonus.Value : 2.0f },
            { (int)WeaponType.Axe, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.AxesCriticalBonus.Value : 2.0f },
            { (int)WeaponType.Battleaxe, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.BattleaxesCriticalBonus.Value : 2.0f },
            { (int)WeaponType.Bow, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.BowsCriticalBonus.Value : 2.0f },
            { (int)WeaponType.Pickaxe, ConfigSettings.EnableCustomCriticalBonus.Value ? ConfigSettings.PickaxesCriticalBonus.Value : 2.0f },
        };
        
        /// <summary>
        /// Bow is fixed at 1 whatever the switch says. Sledge and Torch have no entry, so
        /// GetFlankingBonus returns 1.2 for them, which is higher than most defaults here.
        /// </summary>
        public static Dictionary<int, float> WeaponFlankingBonuses = new Dictionary<int, float>
        {
            { (int)WeaponType.Sword, ConfigSettings.EnableCustomFlankingBonus.Value ? ConfigSettings.SwordsFlankingBonus.Value : 1f },
            { (int)WeaponType.Knife, ConfigSettings.EnableCustomFlankingBonus.Value ? ConfigSettings.KnivesFlankingBonus.Value : 2f },
            { (int)WeaponType.Club, ConfigSettings.EnableCustomFlankingBonus.Value ? ConfigSettings.ClubsFlankingBonus.Value : 1f },
            { (int)WeaponType.Polearm, ConfigSettings.EnableCustomFlankingBonus.Value ? ConfigSettings.PolearmsFlankingBonus.Value : 1f },
            { (int)WeaponType.Spear, ConfigSettings.EnableCustomFlankingBonus.Value ? ConfigSettings.SpearsFlankingBonus.Value : 1f },
            { (int)WeaponType.Axe, ConfigSettings.EnableCustomFlankingBonus.Value ? ConfigSettings.AxesFlankingBonus.Value : 1f },
            { (int)WeaponType.Battleaxe, ConfigSettings.EnableCustomFlankingBonus.Value ? ConfigSettings.BattleaxesFlankingBonus.Value : 1f },
            { (int)WeaponType.Bow, 1f },
            { (int)WeaponType.Pickaxe, ConfigSettings.EnableCustomFlankingBonus.Value ? ConfigSettings.PickaxesFlankingBonus.Value : 1f },
        };
        
        /// <summary>
        /// Only knives have their own angle; every other type falls back to DefaultFlankingAngle.
        /// </summary>
        public static Dictionary<int, float> WeaponFlankingAngles = new Dictionary<int, float>()
        {
            { (int)WeaponType.Knife, ConfigSettings.KnivesFlankingAngle.Value },
        };
        
        /// <summary>
        /// Example: a sword (101) whose attack type converts to 0 gives "{CO_101_0}". A null weapon
        /// gives type 100. An attack type of 10 or more yields a tag that GetAttackCode's
        /// single-digit pattern will not match.
        /// </summary>
        public static string AttackToCode(Attack attack)
        {
            var weaponType = GetWeaponType(attack.m_weapon);
            var attackType = (int)attack.m_attackType;

            return $"{{CO_{weaponType}_{attackType}}}";
        }

        // CO_118_3 weaponType_attackType
        public static string[] GetAttackCode(this HitData hitData)
        {
            // Matches a brace, "CO_", three digits, an underscore, one digit and a closing brace.
            string pattern = @"{CO_[0-9][0-9][0-9]_[0-9]}";
            // Regex.Match throws ArgumentNullException if m_statusEffect is null.
            Match match = Regex.Match(hitData.m_statusEffect, pattern);

            if (match.Success)
            {
                // Example: "x{CO_108_1}" matches "{CO_108_1}". Trimming the braces and splitting
                // gives ["CO", "108", "1"], and the method returns ["108", "1"]. Only the first
                // tag in the string is read.
                string[] parts = match.Value.Trim(new char[] { '{', '}' }).Split('_');
                string[] code = { parts[1], parts[2] };

                return code;
            }

            // Null means no tag was found.
            return null;
        }
        
        public static void RemoveAttackCode(ref HitData hitData, string weaponType, string attackType)
        {
            // Rebuilds the exact tag from the two strings and removes every occurrence of it.
            hitData.m_statusEffect = hitData.m_statusEffect.Replace($"{{CO_{weaponType}_{attackType}}}", "");
        }

        public static bool GetDamageTypes(ItemDrop.ItemData weapon, string attackAnimation, out HitData.DamageTypes damageTypes)
        {
            // The key uses the resolved type, so any inserted checkers apply. It returns false and
            // a default damageTypes when no entry exists.
            return AttackDamageType.TryGetValue(new Tuple<int, string>(GetWeaponType(weapon), attackAnimation), out damageTypes);
        }

        /// <summary>
        /// With scaling on, the bonus is (1 + skillFactor) * bonus / 2: a bonus of 3 gives 1.5 at
        /// skill 0, 2.25 at 0.5 and 3 at 1. The result is then multiplied by the melee or ranged
        /// modifier.
        /// </summary>
        public static float CalculateBackstabBonus(this float backstabBonus, float skillFactor, bool isRanged = false)
        {
            float newBackstabBonus = backstabBonus;

            if (ConfigSettings.EnableSneakAttackScaling.Value)
            {
                // hard-coding the maximum bonus at 2
                newBackstabBonus = (1f + skillFactor) * backstabBonus / 2;
            }

            newBackstabBonus *= isRanged ? ConfigSettings.RangedSneakAttackModifier.Value : ConfigSettings.MeleeSneakAttackModifier.Value;
            // The floor of 1 keeps the multiplier from dropping below no bonus, for example when a
            // modifier is small.
            return Mathf.Max(newBackstabBonus, 1f);
        }

        /// <summary>
        /// Returns the full multiplier, for example 3.0 for a default knife, unlike
        /// GetCriticalBonus which halves it. Unlisted types such as Torch or None get 2.
        /// </summary>
        public static float GetTooltipCriticalBonus(this ItemDrop.ItemData itemData)
        {
            if (WeaponCriticalBonuses.TryGetValue(GetWeaponType(itemData), out var bonus))
                return bonus;

            return 2; //vanilla
        }
        
        /// <summary>
        /// Example: a default knife at 3.0 returns 1.5, and an unlisted type returns 1, which is
        /// half of 2.
        /// </summary>
        public static float GetCriticalBonus(ItemDrop.ItemData itemData)
        {
            // Returns half the bonus since vanilla code uses 2x then subtracts 1
            if (WeaponCriticalBonuses.TryGetValue(GetWeaponType(itemData), out var bonus))
                return bonus / 2;

            return 1; //vanilla
        }

        /// <summary>
        /// Same lookup for an already resolved type code, with no classification step.
        /// </summary>
        public static float GetCriticalBonus(int weaponType)
        {
            // Returns half the bonus since vanilla code uses 2x then subtracts 1
            if (WeaponCriticalBonuses.TryGetValue(weaponType, out var bonus))
                return bonus / 2;

            return 1; //vanilla
        }

        /// <summary>
        /// Unlisted types, such as Sledge, Torch, None or any inserted code, get 1.2.
        /// </summary>
        public static float GetFlankingBonus(this ItemDrop.ItemData itemData)
        {
            if (WeaponFlankingBonuses.TryGetValue(GetWeaponType(itemData), out var bonus))
                return bonus;

            return 1.2f;
        }
        
        /// <summary>
        /// Same as the item overload but takes a type code directly.
        /// </summary>
        public static float GetFlankingBonus(int weaponType)
        {
            if (WeaponFlankingBonuses.TryGetValue(weaponType, out var bonus))
                return bonus;

            return 1.2f;
        }

        /// <summary>
        /// Only a knife code hits the table; all other types read the config default at call time.
        /// </summary>
        public static float GetFlankingAngle(ItemDrop.ItemData itemData)
        {
            if (WeaponFlankingAngles.TryGetValue(GetWeaponType(itemData), out var angle))
                return angle;

            return ConfigSettings.DefaultFlankingAngle.Value;
        }
        
        /// <summary>
        /// Type-code form of the angle lookup.
        /// </summary>
        public static float GetFlankingAngle(int weaponType)
        {
            if (WeaponFlankingAngles.TryGetValue(weaponType, out var angle))
                return angle;

            return ConfigSettings.DefaultFlankingAngle.Value;
        }

        /// <summary>
        /// Order decides classification: the first checker to return something other than None
        /// wins.
        /// </summary>
        public static List<Func<ItemDrop.ItemData, int>> WeaponTypeCheckers = new List<Func<ItemDrop.ItemData, int>>
        {
            GetVanillaWeaponType,
        };

        public static int GetWeaponType(this ItemDrop.ItemData itemData)
        {
            int weaponType = (int)WeaponType.None;

            // A null item returns None (100) without running any checker.
            if (itemData == null)
                return weaponType;

            // If every checker returns None, the result stays None.
            foreach (var getWeaponType in WeaponTypeCheckers)
            {
                weaponType = getWeaponType(itemData);

                if (weaponType != (int)WeaponType.None)
                    break;
            }

            return weaponType;
        }


        /// <summary>
        /// Checks are substring tests, so order decides overlaps. A name containing both
        /// "_battleaxe" and "_sledge" returns Sledge (104), because IsSledge runs before
        /// IsBattleaxe.
        /// </summary>
        public static int GetVanillaWeaponType(ItemDrop.ItemData itemData)
        {
            if (IsSword(itemData))
                return (int)WeaponType.Sword;
            else if (IsKnife(itemData))
                return (int)WeaponType.Knife;
            else if (IsClub(itemData))
                return (int)WeaponType.Club;
            else if (IsSledge(itemData))
                return (int)WeaponType.Sledge;
            else if (IsPolearm(itemData))
                return (int)WeaponType.Polearm;
            else if (IsSpear(itemData))
                return (int)WeaponType.Spear;
            else if (IsAxe(itemData))
                return (int)WeaponType.Axe;
            else if (IsBattleaxe(itemData))
                return (int)WeaponType.Battleaxe;
            else if (IsBow(itemData))
                return (int)WeaponType.Bow;
            else if (IsPickaxe(itemData))
                return (int)WeaponType.Pickaxe;
            else if (IsTorch(itemData))
                return (int)WeaponType.Torch;
            else
                return (int)WeaponType.None;
        }

        public static bool IsSword(this ItemDrop.ItemData itemData)
        {
            // string.Contains is ordinal and case-sensitive. The item, its m_shared and its name
            // must be non-null.
            return itemData.m_shared.m_name.Contains("_sword");
        }

        public static bool IsKnife(this ItemDrop.ItemData itemData)
        {
            return itemData.m_shared.m_name.Contains("_knife");
        }

        public static bool IsClub(ItemDrop.ItemData itemData)
        {
            // Either substring classifies the item as a club.
            return itemData.m_shared.m_name.Contains("_club") ||
                itemData.m_shared.m_name.Contains("_mace");
        }

        public static bool IsSledge(ItemDrop.ItemData itemData)
        {
            // Either substring classifies the item as a sledge.
            return itemData.m_shared.m_name.Contains("_stagbreaker") ||
                itemData.m_shared.m_name.Contains("_sledge");
        }

        public static bool IsPolearm(ItemDrop.ItemData itemData)
        {
            return itemData.m_shared.m_name.Contains("_atgeir");
        }

        public static bool IsSpear(ItemDrop.ItemData itemData)
        {
            return itemData.m_shared.m_name.Contains("_spear");
        }

        public static bool IsAxe(ItemDrop.ItemData itemData)
        {
            // "_axe" is not found in "_battleaxe" or "_pickaxe", since neither has an underscore
            // directly before "axe".
            return itemData.m_shared.m_name.Contains("_axe");
        }

        public static bool IsBattleaxe(this ItemDrop.ItemData itemData)
        {
            return itemData.m_shared.m_name.Contains("_battleaxe");
        }

        public static bool IsBow(ItemDrop.ItemData itemData)
        {
            return itemData.m_shared.m_name.Contains("_bow");
        }

        public static bool IsPickaxe(ItemDrop.ItemData itemData)
        {
            return itemData.m_shared.m_name.Contains("_pickaxe");
        }

        public static bool IsTorch(ItemDrop.ItemData itemData)
        {
            // Torch is tested last. It has rotation and stagger entries but no critical or
            // flanking entry, so those getters return their fallbacks for it.
            return itemData.m_shared.m_name.Contains("_torch");
        }
    }
}
