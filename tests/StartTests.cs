/*
 * Checks what the plugin's start does: it writes the settings file, patches the game under its own
 * Harmony id, loads translations and detects the Terraheim add-ons. The add-on tests fake an
 * add-on by patching a game method with the empty AddOnPostfix under that add-on's Harmony id.
 * They then restart the plugin with Host.Reload so that detection sees the patch. In finally they
 * undo the patch, the flag and the added table entries and reload again, so later tests start
 * without the add-on.
 */
using System.IO;
using System.Linq;
using CombatOverhaul.Integrations.Terraheim;
using CombatOverhaul.Utilities;
using HarmonyLib;
using UnityEngine;
using Xunit;

namespace CombatOverhaul.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Does nothing; it only gives Harmony a postfix, so that a patch exists under an add-on's
        /// id.
        /// </summary>
        private static void AddOnPostfix()
        {
        }

        [Fact]
        public void AwakeBindsTheSettingsLoadsTheTranslationsAndPatchesTheGame()
        {
            Host.Load();

            string config = File.ReadAllText(Host.ConfigPath);
            Assert.Contains("[Sneak]", config);
            Assert.Contains("## Cap on player's negative stamina", config);
            Assert.Contains("MinimumStamina = -50", config);
            // BlockAttack must carry a patch owned by the plugin's own Harmony id, not just a
            // patch from anyone.
            Assert.Contains(Harmony.GetAllPatchedMethods(), m => m.Name == "BlockAttack"
                && Harmony.GetPatchInfo(m).Owners.Contains(Host.HarmonyId));
            Assert.Equal("Critical", Localization.instance.Localize("$item_critical"));
            // No add-on patches are present here, so both detection flags stay false.
            Assert.False(CombatOverhaul.hasTerraheim);
            Assert.False(CombatOverhaul.hasTerraheimItems);
        }

        [Fact]
        public void SavedSettingsAreReadBackAndClampedAtTheNextStart()
        {
            Host.WithSavedSetting("StaggerResetTimer = 4", "StaggerResetTimer = 9", () =>
            {
                // A saved 9 reads back as 5, and the file is rewritten with 5, so the setting is
                // capped at 5.
                Assert.Equal(5f, ConfigSettings.StaggerResetTimer.Value);
                Assert.Contains("StaggerResetTimer = 5", File.ReadAllText(Host.ConfigPath));
            });
            // A saved -70.5, below the -50 written at load, is read back unchanged.
            Host.WithSavedSetting("MinimumStamina = -50", "MinimumStamina = -70.5", () =>
                Assert.Equal(-70.5f, ConfigSettings.MinimumStamina.Value));
        }

        [Fact]
        public void WithTerraheimThePluginsBowMovementPostfixIsRemoved()
        {
            Host.Load();
            Harmony terraheim = new Harmony("NordaVan.Terraheim");
            terraheim.Patch(AccessTools.Method(typeof(Player), nameof(Player.GetJogSpeedFactor)), postfix: new HarmonyMethod(typeof(StartTests), nameof(AddOnPostfix)));
            try
            {
                Host.Reload();
                Player player = Host.SpawnPlayer();
                player.m_attackDrawTime = 0.5f;

                Assert.True(CombatOverhaul.hasTerraheim);
                // With the add-on present, the plugin's bow slowdown is not applied, so the factor
                // stays 1 despite a nonzero draw time.
                Assert.Equal(1f, player.GetJogSpeedFactor());
            }
            finally
            {
                terraheim.UnpatchAll("NordaVan.Terraheim");
                CombatOverhaul.hasTerraheim = false;
                Host.Reload();
            }
        }

        [Fact]
        public void WithTerraheimItemsTheirWeaponTypesComeFirstAndGetTheirTables()
        {
            Host.Load();
            Harmony terraheimItems = new Harmony("NordaVan.TerraheimItems");
            terraheimItems.Patch(AccessTools.Method(typeof(ObjectDB), nameof(ObjectDB.UpdateItemHashes)), postfix: new HarmonyMethod(typeof(StartTests), nameof(AddOnPostfix)));
            try
            {
                Host.Reload();
                ItemDrop.ItemData axehammer = Host.Weapon("$item_battleaxe_sledge", Skills.SkillType.Axes);
                axehammer.m_shared.m_attack.m_attackAnimation = "swing_sledge";
                ObjectDB objectDB = new GameObject("ObjectDB").AddComponent<ObjectDB>();
                ItemDrop drop = new GameObject("Axehammer").AddComponent<ItemDrop>();
                drop.m_itemData = axehammer;
                objectDB.m_items.Add(drop.gameObject);
                objectDB.UpdateItemHashes();

                Assert.True(CombatOverhaul.hasTerraheimItems);
                // Without the add-on the game's checker would take it for a sledge (104).
                Assert.Equal(201, axehammer.GetWeaponType());
                // The silver battleaxe is typed 202 without being added to the ObjectDB.
                Assert.Equal(202, Host.Weapon("$item_battleaxe_silver", Skills.SkillType.Axes).GetWeaponType());
                // The 1.6 stagger and the all-blunt damage below come from the add-on's entries in
                // the CO_WeaponUtils tables.
                Assert.Equal(1.6f, axehammer.m_shared.m_attack.m_staggerMultiplier);
                Assert.True(CO_WeaponUtils.GetDamageTypes(axehammer, "swing_sledge", out HitData.DamageTypes damageTypes));
                Assert.Equal(1f, damageTypes.m_blunt);
            }
            finally
            {
                terraheimItems.UnpatchAll("NordaVan.TerraheimItems");
                CombatOverhaul.hasTerraheimItems = false;
                // The add-on's checker sits first in the list, so removing index 0 undoes it; the
                // loops then drop each add-on key from the plugin's tables.
                CO_WeaponUtils.WeaponTypeCheckers.RemoveAt(0);
                foreach (var key in CO_TerraheimUtils.AttackRotationValues.Keys)
                    CO_WeaponUtils.AttackRotationValues.Remove(key);
                foreach (var key in CO_TerraheimUtils.AttackStaggerValues.Keys)
                    CO_WeaponUtils.AttackStaggerValues.Remove(key);
                foreach (var key in CO_TerraheimUtils.AttackDamageType.Keys)
                    CO_WeaponUtils.AttackDamageType.Remove(key);
                Host.Reload();
            }
        }
    }
}
