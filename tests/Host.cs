using System;
using System.IO;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CombatOverhaul.Tests
{
    /// <summary>
    /// Plays the host: loads the plugin once per run as the loader does, and builds the game's
    /// objects that the tests use.
    /// </summary>
    internal static class Host
    {
        public const string HarmonyId = "brivirel.CombatOverhaul";
        public static readonly string ConfigPath = Path.Combine("BepInEx", "config", "brivirel.CombatOverhaul.cfg");
        private static bool s_loaded;

        public static void Load()
        {
            Physics.m_colliders.Clear();
            Time.time = 1000f;
            if (s_loaded)
                return;
            s_loaded = true;
            new GameObject("BepInEx_Manager").AddComponent<CombatOverhaul>();
        }

        /// <summary>
        /// Removes the plugin's patches and loads it again, as at the next start of the game.
        /// </summary>
        public static void Reload()
        {
            Load();
            new Harmony(HarmonyId).UnpatchAll(HarmonyId);
            new GameObject("BepInEx_Manager").AddComponent<CombatOverhaul>();
        }

        /// <summary>
        /// Runs the test with one line of the settings file changed and the plugin loaded again,
        /// then puts the file and the patches back.
        /// </summary>
        public static void WithSavedSetting(string line, string replacement, Action test)
        {
            Load();
            string saved = File.ReadAllText(ConfigPath);
            Assert.Contains(line, saved);
            try
            {
                File.WriteAllText(ConfigPath, saved.Replace(line, replacement));
                Reload();
                test();
            }
            finally
            {
                File.WriteAllText(ConfigPath, saved);
                Reload();
            }
        }

        public static void WithSetting<T>(ConfigEntry<T> entry, T value, Action test)
        {
            T old = entry.Value;
            entry.Value = value;
            try
            {
                test();
            }
            finally
            {
                entry.Value = old;
            }
        }

        public static T Spawn<T>(Vector3 position, Vector3 forward) where T : Component, new()
        {
            GameObject go = new GameObject(typeof(T).Name);
            go.transform.position = position;
            go.transform.rotation = Quaternion.LookRotation(forward);
            go.AddComponent<Collider>();
            return go.AddComponent<T>();
        }

        public static Player SpawnPlayer()
        {
            Player player = Spawn<Player>(Vector3.zero, Vector3.forward);
            Player.m_localPlayer = player;
            return player;
        }

        /// <summary>
        /// An enemy that has not noticed anyone, so a sneak attack counts.
        /// </summary>
        public static Character SpawnUnawareEnemy(Vector3 position)
        {
            Character enemy = Spawn<Character>(position, Vector3.forward);
            enemy.m_baseAI = new BaseAI();
            return enemy;
        }

        public static ItemDrop.ItemData Weapon(string name, Skills.SkillType skill, ItemDrop.ItemData.ItemType type = ItemDrop.ItemData.ItemType.OneHandedWeapon)
        {
            ItemDrop.ItemData item = new ItemDrop.ItemData();
            item.m_shared.m_name = name;
            item.m_shared.m_itemType = type;
            item.m_shared.m_skillType = skill;
            item.m_shared.m_damages.m_slash = 40f;
            return item;
        }

        public static Attack Attack(Player player, ItemDrop.ItemData weapon, Attack.AttackType type, string animation)
        {
            Attack attack = weapon.m_shared.m_attack;
            attack.m_character = player;
            attack.m_weapon = weapon;
            attack.m_attackType = type;
            attack.m_attackAnimation = animation;
            return attack;
        }

        public static HitData Hit(string statusEffect, Vector3 dir, float slash = 0f, float pierce = 0f)
        {
            HitData hit = new HitData { m_statusEffect = statusEffect, m_dir = dir, m_blockable = true };
            hit.m_damage.m_slash = slash;
            hit.m_damage.m_pierce = pierce;
            return hit;
        }
    }

    /// <summary>
    /// Something that can be hit and keeps the last hit it took.
    /// </summary>
    internal class Target : MonoBehaviour, IDestructible
    {
        public HitData m_lastHit;

        public DestructibleType GetDestructibleType() => DestructibleType.Default;

        public void Damage(HitData hit)
        {
            m_lastHit = hit;
        }
    }
}
