/*
 * Tests item-side behaviour: the backstab, critical and flanking lines added to weapon tooltips,
 * the attack values that ObjectDB.UpdateItemHashes writes into loaded weapons, and the writing,
 * reading and removing of attack codes in a hit's status effect. It also tests weapon-type lookup
 * by item name and the sneak bonus calculation with its settings. Each test starts with Host.Load.
 */
using CombatOverhaul.Patches;
using CombatOverhaul.Utilities;
using UnityEngine;
using Xunit;

namespace CombatOverhaul.Tests
{
    public class ItemTests
    {
        [Fact]
        public void KnifeTooltipShowsTheSneakBonusAtTheSkillAndTranslatedBonusLines()
        {
            Host.Load();
            Player player = Host.SpawnPlayer();
            player.m_skillLevels[Skills.SkillType.Sneak] = 50f;
            ItemDrop.ItemData knife = Host.Weapon("$item_knife_copper", Skills.SkillType.Knives);

            // The tooltip is localized so that the lines the plugin adds show in the form that is
            // asserted.
            string tooltip = Localization.instance.Localize(ItemDrop.ItemData.GetTooltip(knife, 1, false));

            // (1 + 0.5) × 4 / 2 = 3 at half the sneak skill.
            Assert.EndsWith("$item_backstab: <color=orange>4x</color> <color=yellow>(3x)</color>\n"
                + "Critical: <color=orange>3x</color>\nFlanking: <color=orange>2x</color>", tooltip);
        }

        [Fact]
        public void TooltipWithoutTheBackstabLineIsLeftAsItWas()
        {
            Host.Load();
            string tooltip = "$item_knife_copper\n$item_durability: 100";

            // Calls the patch's postfix directly; a tooltip with no backstab line must pass
            // through unchanged.
            ItemDataPatch.GetTooltipPostfix(ref tooltip, Host.Weapon("$item_knife_copper", Skills.SkillType.Knives), 1, false);

            Assert.Equal("$item_knife_copper\n$item_durability: 100", tooltip);
        }

        [Fact]
        public void LoadedWeaponsGetTheirStaggerTurnSpeedMovementAndSpecialDamage()
        {
            Host.Load();
            ObjectDB objectDB = new GameObject("ObjectDB").AddComponent<ObjectDB>();
            ItemDrop sword = new GameObject("SwordIron").AddComponent<ItemDrop>();
            sword.m_itemData = Host.Weapon("$item_sword_iron", Skills.SkillType.Swords);
            sword.m_itemData.m_shared.m_attack.m_attackAnimation = "swing_longsword";
            sword.m_itemData.m_shared.m_secondaryAttack.m_attackAnimation = "sword_secondary";
            ItemDrop battleaxe = new GameObject("Battleaxe").AddComponent<ItemDrop>();
            battleaxe.m_itemData = Host.Weapon("$item_battleaxe", Skills.SkillType.Axes, ItemDrop.ItemData.ItemType.TwoHandedWeapon);
            battleaxe.m_itemData.m_shared.m_attack.m_attackAnimation = "battleaxe_attack";
            // Both prefabs must be registered in m_items before UpdateItemHashes runs.
            objectDB.m_items.AddRange(new[] { sword.gameObject, battleaxe.gameObject });

            objectDB.UpdateItemHashes();

            Attack swordAttack = sword.m_itemData.m_shared.m_attack;
            Attack swordSpecial = sword.m_itemData.m_shared.m_secondaryAttack;
            // The order is primary stagger and turn speed, then special stagger, turn speed and
            // damage multiplier.
            Assert.Equal(new[] { 0.7f, 0.4f, 0.7f, 0.3f, 2.5f }, new[] { swordAttack.m_staggerMultiplier, swordAttack.m_speedFactorRotation,
                swordSpecial.m_staggerMultiplier, swordSpecial.m_speedFactorRotation, swordSpecial.m_damageMultiplier });
            Assert.Equal(-0.1f, battleaxe.m_itemData.m_shared.m_movementModifier);
            Assert.Equal(1.5f, battleaxe.m_itemData.m_shared.m_attack.m_staggerMultiplier);
        }

        [Fact]
        public void AttackCodesAreWrittenReadAndRemoved()
        {
            Host.Load();
            Attack attack = new Attack { m_weapon = Host.Weapon("$item_battleaxe", Skills.SkillType.Axes), m_attackType = Attack.AttackType.Vertical };
            // The code sits between other text, so GetAttackCode has to find it in the middle and
            // the removal has to join the two parts.
            HitData hit = new HitData { m_statusEffect = "Frost" + CO_WeaponUtils.AttackToCode(attack) + "Wet" };

            string[] code = hit.GetAttackCode();
            CO_WeaponUtils.RemoveAttackCode(ref hit, code[0], code[1]);

            // The second part, 1, is the Vertical attack type's index.
            Assert.Equal(new[] { "108", "1" }, code);
            Assert.Equal("FrostWet", hit.m_statusEffect);
            Assert.Null(hit.GetAttackCode());
        }

        [Fact]
        public void TheFirstWeaponTypeThatMatchesWins()
        {
            Host.Load();

            // The name holds both "sledge" and "battleaxe"; Sledge is expected, the first type
            // that matches.
            Assert.Equal((int)CO_WeaponUtils.WeaponType.Sledge, Host.Weapon("$item_sledge_battleaxe", Skills.SkillType.Clubs).GetWeaponType());
            Assert.Equal((int)CO_WeaponUtils.WeaponType.Axe, Host.Weapon("$item_axe_flint", Skills.SkillType.Axes).GetWeaponType());
            Assert.Equal((int)CO_WeaponUtils.WeaponType.None, Host.Weapon("$item_hammer", Skills.SkillType.None).GetWeaponType());
            // A null item gives None rather than throwing.
            Assert.Equal((int)CO_WeaponUtils.WeaponType.None, CO_WeaponUtils.GetWeaponType(null));
        }

        [Fact]
        public void SneakBonusScalesWithSkillTakesTheRangedOrMeleeModifierAndNeverFallsBelowOne()
        {
            Host.Load();

            // 3 × (1 + 0.5) / 2 gives 2.25, the same rule as the knife tooltip's 3x.
            Assert.Equal(2.25f, 3f.CalculateBackstabBonus(0.5f), 3);
            // 1.5 × 1 / 2 = 0.75, raised to the minimum of 1.
            Assert.Equal(1f, 1.5f.CalculateBackstabBonus(0f));
            Host.WithSetting(ConfigSettings.RangedSneakAttackModifier, 2f, () =>
            {
                // The ranged modifier of 2 doubles 2.25 to 4.5 only when the ranged flag is true.
                Assert.Equal(4.5f, 3f.CalculateBackstabBonus(0.5f, true), 3);
                Assert.Equal(2.25f, 3f.CalculateBackstabBonus(0.5f, false), 3);
            });
            Host.WithSetting(ConfigSettings.EnableSneakAttackScaling, false, () =>
                Assert.Equal(3f, 3f.CalculateBackstabBonus(0f)));
        }
    }
}
