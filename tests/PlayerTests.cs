/*
 * Checks the plugin's stamina, blocking, bow-draw and camera-turn rules on a player made by
 * Host.SpawnPlayer. Each test sets the player's fields directly, calls one game method and asserts
 * on the result. All but one test start with Host.Load; the test for the disabled option runs its
 * checks inside Host.WithSavedSetting instead.
 */
using UnityEngine;
using Xunit;

namespace CombatOverhaul.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void OverdrawnStaminaLengthensTheRegenDelayAndStillAllowsActions()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_stamina = 10f;

            // Spending 40 from 10 overdraws by 30 and leaves stamina below zero.
            player.RPC_UseStamina(0L, 40f);

            // The delay of 1 s grows by the 30 overdrawn over a regen of 6 per second.
            Assert.Equal(6f, player.m_staminaRegenTimer, 3);
            // A cost of 20 against 5 stamina still counts as enough while overdraw is allowed.
            player.m_stamina = 5f;
            Assert.True(player.HaveStamina(20f));
        }

        [Fact]
        public void OverdrawIsCappedAtTheMinimumStamina()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_stamina = 10f;

            player.RPC_UseStamina(0L, 100f);

            // 90 overdrawn, but only 50 below zero count: 1 + 50 / 6.
            Assert.Equal(1f + 50f / 6f, player.m_staminaRegenTimer, 3);
        }

        [Fact]
        public void WithNegativeStaminaOffTheGameRulesStay()
        {
            Host.WithSavedSetting("EnableNegativeStamina = True", "EnableNegativeStamina = False", () =>
            {
                Player player = Host.SpawnPlayer();
                player.m_stamina = 10f;
                player.RPC_UseStamina(0L, 40f);
                // With the option off, overdraw does not lengthen the 1 s delay, and a cost of 20
                // no longer passes on 5 stamina.
                Assert.Equal(1f, player.m_staminaRegenTimer);

                player.m_stamina = 5f;
                Assert.False(player.HaveStamina(20f));
            });
        }

        [Fact]
        public void BlockingRegensStaminaAtTheSetRate()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_stamina = 50f;
            player.m_blocking = true;

            // One second of update, so the gain equals the per-second rate.
            player.UpdateStats(1f);

            // 6 per second × 0.2 while blocking.
            Assert.Equal(51.2f, player.m_stamina, 3);
        }

        [Fact]
        public void DrawingABowHalvesMovement()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_equipmentMovementModifier = -0.2f;
            player.m_attackDrawTime = 0.5f;

            // The equipment gives 1 − 0.2 = 0.8, and a nonzero draw time halves that to 0.4.
            Assert.Equal(0.4f, player.GetJogSpeedFactor(), 3);
        }

        [Fact]
        public void CharacterTurnsWithTheCameraWhileHoldingAWeaponUnlessRunning()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_unarmedWeapon = new GameObject("Unarmed").AddComponent<ItemDrop>();
            // Holding only the unarmed weapon does not turn the character.
            Assert.False(player.AlwaysRotateCamera());

            player.m_rightItem = Host.Weapon("$item_axe_bronze", Skills.SkillType.Axes);
            Assert.True(player.AlwaysRotateCamera());
            player.m_running = true;
            Assert.False(player.AlwaysRotateCamera());
        }
    }
}
