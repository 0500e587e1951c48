// Stand-in for the game's ItemDrop, ItemData and its shared data, as the plugin calls them. Not
// part of the plugin.
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    public class ItemData
    {
        public enum ItemType
        {
            None = 0,
            OneHandedWeapon = 3,
            Bow = 4,
            Shield = 5,
            Ammo = 9,
            TwoHandedWeapon = 14,
            Torch = 15,
        }

        public class SharedData
        {
            public string m_name = "";
            public ItemType m_itemType;
            public Skills.SkillType m_skillType;
            public HitData.DamageTypes m_damages;
            public float m_backstabBonus = 4f;
            public float m_movementModifier;
            public float m_blockPower = 10f;
            public float m_timedBlockBonus = 1.5f;
            public float m_deflectionForce;
            public bool m_useDurability;
            public float m_useDurabilityDrain = 1f;
            public float m_holdDurationMin;
            public float m_attackForce = 30f;
            public bool m_blockable = true;
            public bool m_dodgeable = true;
            public int m_toolTier;
            public Attack m_attack = new Attack();
            public Attack m_secondaryAttack = new Attack();
            public StatusEffect m_attackStatusEffect;
            public GameObject m_spawnOnHit;
            public GameObject m_spawnOnHitTerrain;
            public EffectList m_blockEffect = new EffectList();
            public EffectList m_hitEffect = new EffectList();
            public EffectList m_hitTerrainEffect = new EffectList();
            public EffectList m_triggerEffect = new EffectList();
        }

        public SharedData m_shared = new SharedData();
        public float m_durability = 100f;
        public GameObject m_lastProjectile;

        public bool IsWeapon()
        {
            return m_shared.m_itemType == ItemType.OneHandedWeapon || m_shared.m_itemType == ItemType.TwoHandedWeapon
                || m_shared.m_itemType == ItemType.Bow || m_shared.m_itemType == ItemType.Torch;
        }

        /// <summary>
        /// It returns the base damages here, unlike the game's, which scales them by the item's
        /// quality.
        /// </summary>
        public HitData.DamageTypes GetDamage() => m_shared.m_damages;

        public float GetBlockPower(float skillFactor) => m_shared.m_blockPower * (1f + skillFactor * 0.5f);

        public float GetDeflectionForce() => m_shared.m_deflectionForce;

        /// <summary>
        /// This stub ignores qualityLevel and crafting and shows only the name, durability and
        /// backstab, unlike the game's tooltip, which lists far more stats.
        /// </summary>
        public static string GetTooltip(ItemData item, int qualityLevel, bool crafting)
        {
            string text = $"{item.m_shared.m_name}\n$item_durability: {item.m_durability}";
            if (item.IsWeapon())
                text += $"\n$item_backstab: <color=orange>{item.m_shared.m_backstabBonus}x</color>";
            return text;
        }
    }

    public ItemData m_itemData = new ItemData();
}
