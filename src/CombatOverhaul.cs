/*
 * Plugin entry point: Awake binds configuration, loads translations and applies every Harmony
 * patch in this assembly, then checks for two optional mods. For each mod found by its Harmony ID,
 * it sets a public static flag and adapts. With the first mod, it removes this plugin's own
 * postfixes on Player.GetJogSpeedFactor. With the second, it merges extra weapon data into the
 * shared weapon tables. The order matters: the extra tables read config values when their class is
 * first touched, and postfixes can only be removed after PatchAll has added them.
 */
using BepInEx;
using HarmonyLib;
using System.IO;
using CombatOverhaul.Utilities;
using System.Linq;
using CombatOverhaul.System;
using System.Reflection;
using CombatOverhaul.Integrations.Terraheim;

namespace CombatOverhaul
{
    [BepInPlugin("brivirel.CombatOverhaul", "Valheim Combat Overhaul", "1.7.6")]
    [BepInDependency("NordaVan.Terraheim", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInDependency("NordaVan.TerraheimItems", BepInDependency.DependencyFlags.SoftDependency)]
    [BepInProcess("valheim.exe")]
    public class CombatOverhaul : BaseUnityPlugin
    {
        /// <summary>
        /// The ID given here is the owner string UnpatchCOPostfixes filters on, so the two must
        /// stay identical.
        /// </summary>
        private static readonly Harmony _harmony = new Harmony("brivirel.CombatOverhaul");

        /// <summary>
        /// Stays false unless Awake detects the matching mod's Harmony patches.
        /// </summary>
        public static bool hasTerraheim = false;
        public static bool hasTerraheimItems = false;
        
        /// <summary>
        /// Folder that holds this plugin's assembly.
        /// </summary>
        public static readonly string modPath = Path.GetDirectoryName(typeof(CombatOverhaul).Assembly.Location);

        private void Awake()
        {
            ConfigSettings.Bind(Config);
            CO_TranslationUtils.LoadTranslations();
            
            // Must run before the integrations, because UnpatchCOPostfixes can only remove
            // postfixes that already exist.
            _harmony.PatchAll();

            IntegrateTerraheim();
            IntegrateTerraheimItems();
        }

        private void IntegrateTerraheim()
        {
            // Detection only works if the other mod has already registered patches under that ID
            // by the time Awake runs; otherwise integration is skipped.
            if(!Harmony.HasAnyPatches("NordaVan.Terraheim"))
                return;
            
            hasTerraheim = true;

            CO_Logging.LogInfo("Terraheim module found");
            
            MethodInfo originalMethod = AccessTools.Method(typeof(Player), "GetJogSpeedFactor");
            // Only postfixes owned by this plugin are removed; other owners' patches on the method
            // stay.
            UnpatchCOPostfixes(originalMethod);
        }

        private void IntegrateTerraheimItems()
        {
            if (!Harmony.HasAnyPatches("NordaVan.TerraheimItems"))
                return;
            
            hasTerraheimItems = true;

            CO_Logging.LogInfo("Terraheim items module found");
            
            CO_TerraheimUtils.AddTerraheimData();
        }
        
        private void UnpatchCOPostfixes(MethodInfo methodInfo)
        {
            var postfixes = Harmony.GetPatchInfo(methodInfo).Postfixes
                .Where(postfix => postfix.owner == "brivirel.CombatOverhaul");

            foreach (var postfix in postfixes)
            {
                CO_Logging.LogInfo($"Unpatching {postfix.owner}: {postfix.PatchMethod.Name}");
                // Unpatching by owner ID removes all of that owner's postfixes on the method, not
                // just the one logged.
                _harmony.Unpatch(methodInfo, HarmonyPatchType.Postfix, postfix.owner);
            }
        }
    }
}
