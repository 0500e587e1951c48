/*
 * Covers blocking, parrying and bow drawing for a Player. BlockingPlayer gives the player a raised
 * wooden shield with block power 20 and durability use turned on. Each test then deals one hit
 * through Damage and checks health, stamina, durability, push force, stagger state and skill
 * gains. The player faces +z, so a hit with direction −z comes from the front and one with +z from
 * behind.
 */
using CombatOverhaul.Utilities;
using UnityEngine;
using Xunit;

namespace CombatOverhaul.Tests
{
    public class HumanoidTests
    {
        /// <summary>
        /// A negative movement modifier, as in the tower shield test, changes what happens when the
        /// block power is exceeded.
        /// </summary>
        private static Player BlockingPlayer(float movementModifier = 0f)
        {
            Player player = Host.SpawnPlayer();
            player.m_blocking = true;
            player.m_leftItem = Host.Weapon("$item_shield_wood", Skills.SkillType.Blocking, ItemDrop.ItemData.ItemType.Shield);
            player.m_leftItem.m_shared.m_blockPower = 20f;
            player.m_leftItem.m_shared.m_movementModifier = movementModifier;
            player.m_leftItem.m_shared.m_useDurability = true;
            return player;
        }

        [Fact]
        public void ShieldBlocksAFrontHitForStaminaAndDurability()
        {
            Host.Load();
            Player player = BlockingPlayer();
            HitData hit = Host.Hit("", -Vector3.forward, slash: 10f);
            // The expected 10 afterwards shows the block cut this push force.
            hit.m_pushForce = 40f;

            player.Damage(hit);

            // 10 of 20 block power used: half the drain of 10 and half the durability drain of 1.
            Assert.Equal(100f, player.m_health);
            Assert.Equal(95f, player.m_stamina);
            Assert.Equal(99.5f, player.m_leftItem.m_durability);
            Assert.Equal(10f, hit.m_pushForce);
            Assert.Equal(1f, player.m_skillGains[Skills.SkillType.Blocking]);
        }

        [Fact]
        public void HitFromOutsideTheShieldArcIsNotBlocked()
        {
            Host.Load();
            Player player = BlockingPlayer();

            // A hit with direction +z lands on the player's back, so the shield takes no part:
            // full damage, no stamina cost, and the damage counts toward stagger.
            player.Damage(Host.Hit("", Vector3.forward, slash: 10f));

            Assert.Equal(90f, player.m_health);
            Assert.Equal(100f, player.m_stamina);
            Assert.Equal(10f, player.m_staggerDamage);
        }

        [Fact]
        public void OverpoweredTowerShieldBlocksAllAndPaysTheExcessInStamina()
        {
            Host.Load();
            Player player = BlockingPlayer(-0.1f);

            // 30 slash is 10 more than the shield's block power of 20.
            player.Damage(Host.Hit("", -Vector3.forward, slash: 30f));

            // The full drain of 10 less 40%, then the 10 that the block power fell short.
            Assert.Equal(100f, player.m_health);
            // 100 − 6 − 10 gives 84.
            Assert.Equal(84f, player.m_stamina);
            Assert.False(player.IsStaggering());
        }

        [Fact]
        public void RegularShieldStaggersWhenItsPowerIsExceeded()
        {
            Host.Load();
            Player player = BlockingPlayer();

            // The same 30 against a shield with no movement penalty staggers instead.
            player.Damage(Host.Hit("", -Vector3.forward, slash: 30f));

            Assert.True(player.IsStaggering());
        }

        [Theory]
        [InlineData(0.1f, "{CO_101_0}", true)]
        [InlineData(0.2f, "{CO_101_0}", false)]
        [InlineData(0.1f, "{CO_109_2}", false)]
        public void ParryInsideTheWindowStaggersAMeleeAttacker(float blockTimer, string code, bool staggered)
        {
            Host.Load();
            Player player = BlockingPlayer();
            player.m_blockTimer = blockTimer;
            // The attacker stands 2 ahead and faces the player.
            Character attacker = Host.Spawn<Character>(new Vector3(0f, 0f, 2f), -Vector3.forward);
            HitData hit = Host.Hit(code, -Vector3.forward, slash: 10f);
            hit.SetAttacker(attacker);

            player.Damage(hit);

            Assert.Equal(staggered, attacker.IsStaggering());
            // In every case the attack code is stripped and the status effect ends empty.
            Assert.Equal("", hit.m_statusEffect);
        }

        [Fact]
        public void BowDrawSpeedScalesWithSkill()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_rightItem = Host.Weapon("$item_bow", Skills.SkillType.Bows, ItemDrop.ItemData.ItemType.Bow);
            player.m_rightItem.m_shared.m_holdDurationMin = 2f;
            player.m_skillLevels[Skills.SkillType.Bows] = 50f;
            // The bow has been drawn for 1 s.
            player.m_attackDrawTime = 1f;

            // 2 s / (1 + 0.5) gives 1.33 s to draw fully.
            Assert.Equal(0.75f, player.GetAttackDrawPercentage(), 3);
            Host.WithSetting(ConfigSettings.BaseDrawSpeed, 2f, () =>
                Assert.Equal(1f, player.GetAttackDrawPercentage()));
            player.m_attackDrawTime = 0f;
            // No draw time gives 0.
            Assert.Equal(0f, player.GetAttackDrawPercentage());
        }
    }
}
