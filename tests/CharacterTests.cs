/*
 * Checks the plugin's damage rules on Character: the armour formula, the stagger reset and the
 * bonuses that Character.RPC_Damage applies according to the attack code in a hit's status effect.
 * Targets from Host.Spawn face +z and start at 100 health. A hit with direction +z therefore lands
 * from behind, and one with −z from the front. Each test starts with Host.Load, so no objects or
 * settings carry over between tests.
 */
using CombatOverhaul.Utilities;
using UnityEngine;
using Xunit;

namespace CombatOverhaul.Tests
{
    public class CharacterTests
    {
        [Fact]
        public void ArmourUsesTheNewFormulaOrTheGamesWhenItIsOff()
        {
            Host.Load();

            // 0.5 × 100² / (100 + 0.5 × 100) = 5000 / 150.
            Assert.Equal(5000f / 150f, HitData.DamageTypes.ApplyArmor(100f, 100f), 3);
            // The game's: 100 × Clamp01(100 / 400).
            Host.WithSetting(ConfigSettings.EnableNewArmourFormula, false, () =>
                Assert.Equal(25f, HitData.DamageTypes.ApplyArmor(100f, 100f), 3));
        }

        [Fact]
        public void StaggerDamageClearsAfterTheSetResetTime()
        {
            Host.Load();
            Character enemy = Host.Spawn<Character>(Vector3.zero, Vector3.forward);
            enemy.m_staggerDamage = 20f;

            // 3.5 s is not yet enough to clear it; after one more second the stagger damage is
            // gone.
            enemy.UpdateStagger(3.5f);
            Assert.Equal(20f, enemy.m_staggerDamage);
            enemy.UpdateStagger(1f);
            Assert.Equal(0f, enemy.m_staggerDamage);
        }

        [Fact]
        public void StaggeredTargetTakesTheWeaponsCriticalBonusAndTheCodeIsCleared()
        {
            Host.Load();
            Character enemy = Host.Spawn<Character>(Vector3.zero, Vector3.forward);
            enemy.m_staggering = true;
            // The direction −z makes this a hit from the front; "{CO_101_0}" is the code that the
            // sword swing in the attack tests writes.
            HitData hit = Host.Hit("Burning{CO_101_0}", -Vector3.forward, slash: 10f);

            enemy.RPC_Damage(0L, hit);

            // The sword's 2.2 is halved by the plugin and doubled by the game: 10 × 1.1 × 2.
            Assert.Equal(78f, enemy.m_health, 3);
            // The attack code is removed, but the rest of the status effect stays.
            Assert.Equal("Burning", hit.m_statusEffect);
        }

        [Fact]
        public void KnifeFlanksFromBehindButNotWhenTheBackstabApplies()
        {
            Host.Load();
            Character enemy = Host.Spawn<Character>(Vector3.zero, Vector3.forward);
            // Placed 10 away on x so that it stays apart from the first enemy.
            Character unaware = Host.SpawnUnawareEnemy(new Vector3(10f, 0f, 0f));

            // A hit from behind with no backstab bonus, so only flanking applies.
            enemy.RPC_Damage(0L, Host.Hit("{CO_102_0}", Vector3.forward, slash: 10f));
            HitData backstab = Host.Hit("{CO_102_0}", Vector3.forward, slash: 10f);
            backstab.m_backstabBonus = 3f;
            unaware.RPC_Damage(0L, backstab);

            // Flanking doubles a knife's 10; the backstab triples it alone.
            Assert.Equal(80f, enemy.m_health, 3);
            Assert.Equal(70f, unaware.m_health, 3);
        }

        [Theory]
        [InlineData("{CO_102_2}")]
        [InlineData("{CO_102_4}")]
        public void ProjectileAndAreaAttacksNeverFlank(string code)
        {
            Host.Load();
            Character enemy = Host.Spawn<Character>(Vector3.zero, Vector3.forward);

            enemy.RPC_Damage(0L, Host.Hit(code, Vector3.forward, slash: 10f));

            Assert.Equal(90f, enemy.m_health, 3);
        }

        [Fact]
        public void CounterRaisesOnlyPierceDamageOnAnAttackingTarget()
        {
            Host.Load();
            Character enemy = Host.Spawn<Character>(Vector3.zero, Vector3.forward);
            // The counter bonus only applies while the target is in an attack.
            enemy.m_inAttack = true;

            enemy.RPC_Damage(0L, Host.Hit("{CO_106_0}", -Vector3.forward, slash: 10f, pierce: 10f));

            // 10 slash + 10 pierce × 1.2.
            Assert.Equal(78f, enemy.m_health, 3);
        }

        [Fact]
        public void HitsWithoutAnAttackCodeGetNoBonus()
        {
            Host.Load();
            Character enemy = Host.Spawn<Character>(Vector3.zero, Vector3.forward);
            enemy.m_staggering = true;

            // No attack code, so only the game's doubling for a staggered target applies: 10 × 2
            // gives 80, against 78 in the critical test.
            enemy.RPC_Damage(0L, Host.Hit("Poison", -Vector3.forward, slash: 10f));

            Assert.Equal(80f, enemy.m_health, 3);
        }
    }
}
