/*
 * Adds extra weapon lines to item tooltips after the game builds the text. The postfix finds the
 * backstab line by rebuilding its exact text, then appends the skill-adjusted backstab multiplier
 * to it. It then inserts a critical line and, for knives or when custom flanking is enabled, a
 * flanking line. An index passed by ref marks the end of the last edit, so each later line lands
 * after the previous one. If the backstab line is missing, the index stays -1 and nothing is
 * added.
 */
using CombatOverhaul.Utilities;

using HarmonyLib;

using UnityEngine;

namespace CombatOverhaul.Patches
{
    [HarmonyPatch(typeof(ItemDrop.ItemData))]
    internal class ItemDataPatch
    {
        [HarmonyPostfix]
        [HarmonyPatch(nameof(ItemDrop.ItemData.GetTooltip), new global::System.Type[] { typeof(ItemDrop.ItemData), typeof(int), typeof(bool) })]
        public static void GetTooltipPostfix(ref string __result, ItemDrop.ItemData item, int qualityLevel, bool crafting)
        {
            if (item.IsWeapon())
            {
                int index = -1;
                UpdateBackstabBonus(ref index, ref __result, item);
                UpdateCriticalBonus(ref index, ref __result, item);
                if (item.IsKnife() || ConfigSettings.EnableCustomFlankingBonus.Value)
                    UpdateFlankingBonus(ref index, ref __result, item);
            }
        }
        public static void UpdateBackstabBonus(ref int index, ref string tooltip, ItemDrop.ItemData item)
        {
            // This must match the game's text exactly, including default float formatting, or
            // IndexOf returns -1.
            string oldBackstabText = $"$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color>";
            index = tooltip.IndexOf(oldBackstabText);
            if (index > -1)
            {
                Player player = Player.m_localPlayer;
                // A bow shows the ranged figure its shots get, a knife the melee one.
                bool isRanged = item.m_shared.m_itemType == ItemDrop.ItemData.ItemType.Bow;
                // Requires a local player.
                float backstabBonus = item.m_shared.m_backstabBonus.CalculateBackstabBonus(player.GetSkillFactor(Skills.SkillType.Sneak), isRanged);

                // The original multiplier stays, and the computed one follows in yellow. The #.##
                // format drops trailing zeros, so 1.50 shows as 1.5.
                string replaceString = $"$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color> <color=yellow>({backstabBonus:#.##}x)</color>";
                tooltip = tooltip.Replace(oldBackstabText, replaceString);
                // The index now points just past the new text, where the next line is inserted.
                index += replaceString.Length;
            }
        }
        public static void UpdateCriticalBonus(ref int index, ref string tooltip, ItemDrop.ItemData item)
        {
            if (index > -1)
            {
                // The leading newline puts the critical bonus on its own line directly under the
                // backstab line.
                string criticalString = $"\n$item_critical: <color=orange>{item.GetTooltipCriticalBonus()}x</color>";
                tooltip = tooltip.Insert(index, criticalString);
                index += criticalString.Length;
            }
        }
        public static void UpdateFlankingBonus(ref int index, ref string tooltip, ItemDrop.ItemData item)
        {
            float flankingBonus = item.GetFlankingBonus();
            // A flanking multiplier of exactly 1 adds no line.
            if (index > -1 && flankingBonus != 1f)
            {
                string flankingString = $"\n$item_flanking: <color=orange>{flankingBonus}x</color>";
                tooltip = tooltip.Insert(index, flankingString);
                index += flankingString.Length;
            }
        }
    }
}
