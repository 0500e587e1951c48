using System.IO;
using System.Linq;
using HarmonyLib;
using Xunit;

namespace CombatOverhaul.Tests
{
    public class StartTests
    {
        [Fact]
        public void AwakeBindsTheSettingsAndPatchesTheGame()
        {
            Host.Load();

            string config = File.ReadAllText(Path.Combine("BepInEx", "config", "brivirel.CombatOverhaul.cfg"));
            Assert.Contains("[Sneak]", config);
            Assert.Contains("## Cap on player's negative stamina", config);
            Assert.Contains("MinimumStamina = -50", config);
            Assert.Contains(Harmony.GetAllPatchedMethods(), m => m.Name == "BlockAttack"
                && Harmony.GetPatchInfo(m).Owners.Contains(Host.HarmonyId));
            Assert.Equal("Critical", Localization.instance.Localize("$item_critical"));
        }
    }
}
