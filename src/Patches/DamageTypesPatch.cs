/*
 * When the config enables it, the game's armor reduction is replaced by 0.5·dmg²/(ac + 0.5·dmg).
 */
using CombatOverhaul.Utilities;
using HarmonyLib;
using UnityEngine;

namespace CombatOverhaul.Patches
{
    [HarmonyPatch(typeof(HitData.DamageTypes))]
    class DamageTypesPatch
    {
        //Replaces the native armour function with a new one
        [HarmonyPrefix]
        [HarmonyPatch(nameof(HitData.DamageTypes.ApplyArmor), new[] { typeof(float), typeof(float) })]
        public static bool ApplyArmorPrefix(ref float __result, float dmg, float ac)
        {
            if (!ConfigSettings.EnableNewArmourFormula.Value) return true;

            // Example: dmg 100 and ac 50 give 5000/100 = 50, and ac 0 returns dmg unchanged.
            __result = 0.5f * Mathf.Pow(dmg, 2) / (ac + 0.5f * dmg);
            return false;
        }
    }
}
