/*
 * Adjusts player stamina, movement and camera behaviour with Harmony patches. The stamina-use
 * prefix runs before the original and computes extra regen delay for an overdraw. It passes that
 * through __state to a postfix, which adds it to the regen timer when negative stamina is enabled.
 * Two transpilers rewrite IL at patch time: one swaps the last ldarg.1 in HaveStamina for the
 * constant 0, and the other replaces 0.8 constants in UpdateStats with a configured blocking regen
 * modifier. Jog speed is scaled during a draw, and holding a weapon other than unarmed makes the
 * character turn with the camera.
 */
using CombatOverhaul.Utilities;

using HarmonyLib;

using System.Collections.Generic;
using System.Reflection.Emit;

using UnityEngine;

namespace CombatOverhaul.Patches
{
    [HarmonyPatch(typeof(Player))]
    internal class PlayerPatch
    {
        [HarmonyPrefix]
        [HarmonyPatch(nameof(Player.RPC_UseStamina))]
        public static void RPC_UseStaminaPrefix(Player __instance, long sender, float v, ref float __state)
        {
            // This is computed before the original runs, while m_stamina still holds the value
            // from before the use.
            float extraStaminaRegenDelay = 0f;
            // An overdraw extends the regen delay by deficit/regen seconds. It is capped at
            // -MinimumStamina/regen, which sets how far below zero the delay accounts for.
            if (v > __instance.m_stamina) // Means will go into negatives
            {
                // For example, stamina 10, cost 25 and regen 5 give 3. With MinimumStamina at -10
                // the cap is 2, so 2 is added.
                extraStaminaRegenDelay = (((__instance.m_stamina - v) / __instance.m_staminaRegen) * -1f);
                float maxStaminaRegenDelay = ((ConfigSettings.MinimumStamina.Value / __instance.m_staminaRegen) * -1f);
                extraStaminaRegenDelay = Mathf.Min(maxStaminaRegenDelay, extraStaminaRegenDelay);
            }

            __state = extraStaminaRegenDelay;
        }

        [HarmonyPostfix]
        [HarmonyPatch(nameof(Player.RPC_UseStamina))]
        public static void RPC_UseStaminaPostfix(Player __instance, ref float __state)
        {
            // When there is no overdraw, __state is 0 and adds nothing.
            if(ConfigSettings.EnableNegativeStamina.Value)
                __instance.m_staminaRegenTimer += __state; // prolong the stamina regen delay
        }
        [HarmonyTranspiler]
        [HarmonyPatch(nameof(Player.HaveStamina))]
        static IEnumerable<CodeInstruction> HaveStaminaTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> codes = new List<CodeInstruction>(instructions);

            int haveStaminaStartIndex = 0;
            // A transpiler runs when the patch is applied, so this setting is read once then, not
            // on each call.
            if (ConfigSettings.EnableNegativeStamina.Value)
            {
                // Scans from the end for the last ldarg.1 and replaces that load with the constant
                // 0.
                for (int i = codes.Count - 1; i >= 0; --i)
                {
                    if (codes[i].opcode == OpCodes.Ldarg_1)
                    {
                        haveStaminaStartIndex = i;
                        break;
                    }
                }
                codes[haveStaminaStartIndex] = new CodeInstruction(OpCodes.Ldc_R4, 0f); 
            }
            return codes;
        }
        [HarmonyTranspiler]
        [HarmonyPatch(nameof(Player.UpdateStats))]
        static IEnumerable<CodeInstruction> UpdateStatsTranspiler(IEnumerable<CodeInstruction> instructions)
        {
            foreach (CodeInstruction codeInstruction in instructions)
            {
                // Every ldc.r4 0.8 in UpdateStats is rewritten, and the config value is fixed at
                // patch time.
                if(codeInstruction.Is(OpCodes.Ldc_R4, 0.8f))
                    codeInstruction.operand = ConfigSettings.BlockingStaminaRegenModifier.Value;
            }
            return instructions;
        }

        [HarmonyPostfix]
        [HarmonyPatch(nameof(Player.GetJogSpeedFactor))]
        public static void GetJogSpeedFactorPostfix(Player __instance, ref float __result)
        {    
            // Applies only while a draw is in progress; for example, 0.5 halves jog speed during
            // the draw.
            __result *= __instance.m_attackDrawTime > 0f ? ConfigSettings.BowsMovementSpeedModifier.Value : 1f;
        }

        [HarmonyPrefix]
        [HarmonyPatch(nameof(Player.AlwaysRotateCamera))]
        public static bool AlwaysRotateCameraPrefix(Player __instance, ref bool __result)
        {

            // Forces camera-aligned rotation when the option is on and the player holds a real
            // weapon while not running or emoting. Otherwise, returning true lets the original
            // method decide.
            if (ConfigSettings.EnableCameraCharacterRotation.Value &&
                __instance.GetCurrentWeapon() != null &&
                __instance.GetCurrentWeapon() != __instance.m_unarmedWeapon.m_itemData &&
                !__instance.IsRunning() &&
                !__instance.InEmote())
            {
                __result = true;
                return false;
            }
            return true;
        }
    }
}
