using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CombatOverhaul.Tests
{
    /// <summary>
    /// Plays the host: loads the plugin once per run as the loader does, and builds the game's
    /// objects that the tests hit.
    /// </summary>
    internal static class Host
    {
        public const string HarmonyId = "brivirel.CombatOverhaul";
        private static bool s_loaded;

        public static void Load()
        {
            if (s_loaded)
                return;
            s_loaded = true;
            new GameObject("BepInEx_Manager").AddComponent<CombatOverhaul>();
        }

        /// <summary>
        /// Removes the plugin's patches and loads it again, so an add-on's patches are in place
        /// before Awake runs.
        /// </summary>
        public static void Reload()
        {
            Load();
            new Harmony(HarmonyId).UnpatchAll(HarmonyId);
            new GameObject("BepInEx_Manager").AddComponent<CombatOverhaul>();
        }

        public static T Spawn<T>(string name, Vector3 position, Vector3 forward) where T : Character, new()
        {
            GameObject go = new GameObject(name);
            go.transform.position = position;
            go.transform.rotation = Quaternion.LookRotation(forward);
            go.AddComponent<Collider>();
            return go.AddComponent<T>();
        }

        public static ItemDrop.ItemData Weapon(string name, Skills.SkillType skill, float slash, ItemDrop.ItemData.ItemType type = ItemDrop.ItemData.ItemType.OneHandedWeapon)
        {
            ItemDrop.ItemData item = new ItemDrop.ItemData();
            item.m_shared.m_name = name;
            item.m_shared.m_itemType = type;
            item.m_shared.m_skillType = skill;
            item.m_shared.m_damages.m_slash = slash;
            return item;
        }

        public static void ClearWorld()
        {
            Physics.m_colliders.Clear();
            Time.time = 1000f;
        }
    }
}
