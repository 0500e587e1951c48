/*
 * Exercises Attack.OnAttackTrigger and Attack.Update on attacks that Host builds from a weapon's
 * primary attack. Each test first calls Host.Load, which clears the stub's global collider list,
 * so only the objects spawned in that test can be hit. The player and targets get radius-1 sphere
 * colliders and face +z. After the trigger, the tests read the hit each Target recorded, the
 * enemy's health, the player's skill gains and fields on the attack. Settings changed through
 * Host.WithSetting hold only while the given action runs.
 */
using CombatOverhaul.Utilities;
using UnityEngine;
using Xunit;

namespace CombatOverhaul.Tests
{
    public class AttackTests
    {
        /// <summary>
        /// Swords at 50, which the expected numbers below treat as a damage factor of 0.5.
        /// </summary>
        private static Player Swordsman()
        {
            Player player = Host.SpawnPlayer();
            player.m_skillLevels[Skills.SkillType.Swords] = 50f;
            return player;
        }

        [Fact]
        public void MeleeSwingLocksMovementAndHitsWhatIsInFrontWithTheAttackCode()
        {
            Host.Load();
            Player player = Swordsman();
            Target target = Host.Spawn<Target>(new Vector3(0f, 0f, 1.5f), Vector3.forward);
            // The second target stands 1.5 behind the player, so a swing that reaches only the
            // front leaves its m_lastHit null.
            Target behind = Host.Spawn<Target>(new Vector3(0f, 0f, -1.5f), Vector3.forward);
            // Host.Weapon gives every weapon 40 slash, and Host.Attack fills in the weapon's own
            // primary attack object and returns it.
            Attack attack = Host.Attack(player, Host.Weapon("$item_sword_iron", Skills.SkillType.Swords), Attack.AttackType.Horizontal, "swing_longsword");

            attack.OnAttackTrigger();

            // 40 slash at half the sword skill.
            Assert.Equal(20f, target.m_lastHit.m_damage.m_slash, 3);
            // The code is appended to the status effect; its last part is the attack type's index,
            // 0 for Horizontal.
            Assert.Equal("{CO_101_0}", target.m_lastHit.m_statusEffect);
            Assert.Null(behind.m_lastHit);
            // Both speed factors at 0 show that movement and turning are locked during the swing.
            Assert.Equal(0f, attack.m_speedFactor);
            Assert.Equal(0f, attack.m_speedFactorRotation);
            // An ordinary hit gives a skill gain of 1, the baseline that the sneak tests compare
            // against.
            Assert.Equal(1f, player.m_skillGains[Skills.SkillType.Swords]);
        }

        [Fact]
        public void SwordSpecialTurnsItsDamageToPierceAndTheChainFinisherDoublesIt()
        {
            Host.Load();
            Player player = Swordsman();
            Target target = Host.Spawn<Target>(new Vector3(0f, 0f, 1.5f), Vector3.forward);
            Attack attack = Host.Attack(player, Host.Weapon("$item_sword_iron", Skills.SkillType.Swords), Attack.AttackType.Vertical, "sword_secondary");
            // The chain levels are counted from 0, so level 2 of 3 is the finisher.
            attack.m_attackChainLevels = 3;
            attack.m_currentAttackCainLevel = 2;

            attack.OnAttackTrigger();

            // 40 slash becomes 40 pierce, × 0.5 skill × 2 on the last chain step.
            Assert.Equal(0f, target.m_lastHit.m_damage.m_slash);
            Assert.Equal(40f, target.m_lastHit.m_damage.m_pierce, 3);
        }

        [Fact]
        public void MeleeSneakAttackRaisesSneakByTheXPModifier()
        {
            Host.Load();
            Player player = Swordsman();
            // Host.SpawnUnawareEnemy gives the enemy a fresh BaseAI, which makes the hit count as
            // a sneak attack.
            Character enemy = Host.SpawnUnawareEnemy(new Vector3(0f, 0f, 1.5f));
            Attack attack = Host.Attack(player, Host.Weapon("$item_sword_iron", Skills.SkillType.Swords), Attack.AttackType.Horizontal, "swing_longsword");

            // The XP modifier is 0.5 only while OnAttackTrigger runs and is restored afterwards.
            Host.WithSetting(ConfigSettings.SneakAttackXPModifier, 0.5f, attack.OnAttackTrigger);

            // A backstab bonus of 4, × 3 for melee, × 0.5.
            Assert.Equal(6f, player.m_skillGains[Skills.SkillType.Sneak], 3);
            // The sneak hit gives 1.5 here, against the 1 of the ordinary hit in the first test.
            Assert.Equal(1.5f, player.m_skillGains[Skills.SkillType.Swords]);
            Assert.True(enemy.m_health < 100f);
        }

        [Fact]
        public void AreaAttackHitsAroundItsTriggerPointAndRaisesSneakByTheXPModifier()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_skillLevels[Skills.SkillType.Clubs] = 50f;
            Character enemy = Host.SpawnUnawareEnemy(new Vector3(0f, 0f, 2f));
            Attack attack = Host.Attack(player, Host.Weapon("$item_sledge_stagbreaker", Skills.SkillType.Clubs), Attack.AttackType.Area, "swing_sledge");
            // A ray width of 1 sets the reach of the area around the trigger point; the enemy
            // stands 2 ahead.
            attack.m_attackRayWidth = 1f;

            Host.WithSetting(ConfigSettings.SneakAttackXPModifier, 0.5f, attack.OnAttackTrigger);

            // 40 × 0.5 skill, the backstab bonus of 2 at sneak 0.
            Assert.Equal(60f, enemy.m_health, 3);
            Assert.Equal(1.5f, player.m_skillGains[Skills.SkillType.Clubs]);
            Assert.Equal(6f, player.m_skillGains[Skills.SkillType.Sneak], 3);
        }

        [Fact]
        public void ProjectileScalesWithDrawAddsAmmoAndCarriesTheCodeAndRangedSneakBonus()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_skillLevels[Skills.SkillType.Bows] = 50f;
            GameObject arrow = new GameObject("Arrow");
            // The GameObject serves as the prefab: the stub's Instantiate clones it, and the shot
            // is then read back through bow.m_lastProjectile.
            arrow.AddComponent<Projectile>();
            ItemDrop.ItemData bow = Host.Weapon("$item_bow", Skills.SkillType.Bows, ItemDrop.ItemData.ItemType.Bow);
            // With a minimum hold of 1 s, the draw percentage set below is the only thing that
            // scales the shot.
            bow.m_shared.m_holdDurationMin = 1f;
            Attack attack = Host.Attack(player, bow, Attack.AttackType.Projectile, "bow_fire");
            attack.m_attackProjectile = arrow;
            // With both accuracies at 0 there is no spread, so the whole velocity lies along z.
            attack.m_projectileAccuracy = 0f;
            attack.m_projectileAccuracyMin = 0f;
            attack.m_attackDrawPercentage = 0.5f;
            // Host.Weapon gives the ammo 40 slash as well, which is added to the bow's 40.
            attack.m_ammoItem = Host.Weapon("$item_arrow_wood", Skills.SkillType.None, ItemDrop.ItemData.ItemType.Ammo);

            Host.WithSetting(ConfigSettings.RangedSneakAttackModifier, 1.5f, attack.OnAttackTrigger);

            Projectile shot = bow.m_lastProjectile.GetComponent<Projectile>();
            // 40 from the bow and 40 from the arrow, × 0.5 skill × 0.5 draw.
            Assert.Equal(20f, shot.m_hitData.m_damage.m_slash, 3);
            // The last part, 2, is the Projectile attack type's index.
            Assert.Equal("{CO_109_2}", shot.m_hitData.m_statusEffect);
            // A velocity halfway from 2 to 10, straight ahead.
            Assert.Equal(6f, shot.m_vel.z, 3);
            // The bonus of 4 halved at sneak 0, × 1.5.
            Assert.Equal(3f, shot.m_backstabBonus, 3);
        }

        [Theory]
        [InlineData(0f)]
        [InlineData(2f)]
        public void ProjectileSneakHitRaisesSneakByTheXPModifier(float aoe)
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            Character enemy = Host.SpawnUnawareEnemy(new Vector3(0f, 0f, 5f));
            Projectile arrow = new GameObject("Arrow").AddComponent<Projectile>();
            arrow.m_aoe = aoe;
            HitData hit = Host.Hit("", Vector3.forward, pierce: 10f);
            hit.m_backstabBonus = 2f;
            // The player is the owner, so the player receives the skill gain from the hit.
            arrow.Setup(player, Vector3.forward, 0f, hit, null);

            Host.WithSetting(ConfigSettings.SneakAttackXPModifier, 0.5f, () =>
                arrow.OnHit(enemy.GetComponent<Collider>(), enemy.transform.position, false));

            Assert.Equal(1.5f, player.m_skillGains[Skills.SkillType.Sneak], 3);
            // 100 − 10 pierce × the backstab bonus of 2 gives 80.
            Assert.Equal(80f, enemy.m_health, 3);
        }

        [Fact]
        public void BattleaxeAttacksChainOnFromTheLastStep()
        {
            Host.Load();
            // The attack is built directly, without a character, and stands on the last of 3 chain
            // steps.
            Attack attack = new Attack { m_weapon = Host.Weapon("$item_battleaxe", Skills.SkillType.Axes), m_attackChainLevels = 3, m_currentAttackCainLevel = 2 };

            attack.Update(0.1f);

            // The chain continues at step 1 rather than going back to 0.
            Assert.Equal(1, attack.m_nextAttackChainLevel);
        }
    }
}
