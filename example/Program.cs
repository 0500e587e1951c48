// Plays the host: the mod loader loads the plugin, then the game loads its items, shows a
// tooltip and lets the player swing a sword at an enemy.
using System;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using UnityEngine;

// Reads the BepInPlugin attribute from the plugin class by reflection, so the logged name and
// version are the plugin's own; the class must carry the attribute, since plugin is used unchecked
// on the next line.
BepInPlugin plugin = typeof(CombatOverhaul.CombatOverhaul).GetCustomAttribute<BepInPlugin>();
Logger.CreateLogSource("BepInEx").LogInfo($"Loading [{plugin.Name} {plugin.Version}]");
// The plugin is attached before any item or ObjectDB exists, so whatever it does when created sees
// no items yet.
new GameObject("BepInEx_Manager").AddComponent<CombatOverhaul.CombatOverhaul>();

// Item builds each weapon as a one-handed weapon; the three weapons differ only in prefab name,
// display key, skill and the animation names of the primary and secondary attacks.
ItemDrop sword = Item("SwordIron", "$item_sword_iron", Skills.SkillType.Swords, "swing_longsword", "sword_secondary");
ItemDrop knife = Item("KnifeCopper", "$item_knife_copper", Skills.SkillType.Knives, "knife_stab", "knife_secondary");
ItemDrop battleaxe = Item("Battleaxe", "$item_battleaxe", Skills.SkillType.Axes, "battleaxe_attack", "battleaxe_secondary");
// Only the sword gets damage, 40 slash, so the knife and battleaxe keep all-zero damages.
sword.m_itemData.m_shared.m_damages.m_slash = 40f;

ObjectDB objectDB = new GameObject("_GameMain").AddComponent<ObjectDB>();
objectDB.m_items.AddRange(new[] { sword.gameObject, knife.gameObject, battleaxe.gameObject });
// UpdateItemHashes rebuilds the lookup from m_items, so it must run after the AddRange; the keys
// are the GameObject names such as "SwordIron".
objectDB.UpdateItemHashes();
foreach (ItemDrop item in new[] { sword, knife, battleaxe })
{
    ItemDrop.ItemData.SharedData shared = item.m_itemData.m_shared;
    // Values the plugin left alone print the stub defaults: stagger 1 / 1, turn speed 0.2 / 0.2,
    // movement 0 and special damage 1.
    Console.WriteLine($"{shared.m_name}: stagger {shared.m_attack.m_staggerMultiplier} / {shared.m_secondaryAttack.m_staggerMultiplier}, " +
        $"turn speed {shared.m_attack.m_speedFactorRotation} / {shared.m_secondaryAttack.m_speedFactorRotation}, " +
        $"movement {shared.m_movementModifier}, special damage {shared.m_secondaryAttack.m_damageMultiplier}");
}

Player player = new GameObject("Player").AddComponent<Player>();
player.gameObject.AddComponent<Collider>();
// A Swords level of 50 gives GetSkillFactor 50 / 100 = 0.5 for this player.
player.m_skillLevels[Skills.SkillType.Swords] = 50f;
player.m_rightItem = sword.m_itemData;
Player.m_localPlayer = player;
// Localize swaps each "$key" that has a word, and any key without one stays in the text as
// "$item_...".
Console.WriteLine(Localization.instance.Localize(ItemDrop.ItemData.GetTooltip(knife.m_itemData, 1, false)));

GameObject enemyObject = new GameObject("Greydwarf");
// With the player at the origin, the enemy is 1.5 units away along z, equal to the default
// m_attackRange of 1.5.
enemyObject.transform.position = new Vector3(0f, 0f, 1.5f);
enemyObject.AddComponent<Collider>();
Character enemy = enemyObject.AddComponent<Character>();
Attack attack = sword.m_itemData.m_shared.m_attack;
// The attack takes its wielder and weapon from these fields, so both must be set before
// OnAttackTrigger.
attack.m_character = player;
attack.m_weapon = sword.m_itemData;
Console.WriteLine($"Greydwarf health before the swing: {enemy.m_health}");
// m_attackType defaults to Horizontal, so this dispatches to DoMeleeAttack.
attack.OnAttackTrigger();
Console.WriteLine($"Greydwarf health after the swing: {enemy.m_health}");

static ItemDrop Item(string prefab, string name, Skills.SkillType skill, string primary, string secondary)
{
    ItemDrop item = new GameObject(prefab).AddComponent<ItemDrop>();
    item.m_itemData.m_shared.m_name = name;
    item.m_itemData.m_shared.m_itemType = ItemDrop.ItemData.ItemType.OneHandedWeapon;
    item.m_itemData.m_shared.m_skillType = skill;
    item.m_itemData.m_shared.m_attack.m_attackAnimation = primary;
    item.m_itemData.m_shared.m_secondaryAttack.m_attackAnimation = secondary;
    return item;
}
