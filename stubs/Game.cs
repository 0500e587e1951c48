// Stand-in for the rest of the game's classes that the plugin names: ObjectDB, Localization, and
// the interfaces, state holders and no-op services. Not part of the plugin.
using System;
using System.Collections.Generic;
using UnityEngine;

[Flags]
public enum DestructibleType
{
    None = 0,
    Default = 1,
    Tree = 2,
    Character = 4,
    Everything = Default | Tree | Character,
}

public interface IDestructible
{
    DestructibleType GetDestructibleType();

    void Damage(HitData hit);
}

public interface IProjectile
{
    void Setup(Character owner, Vector3 velocity, float hitNoise, HitData hitData, ItemDrop.ItemData item);
}

public class ObjectDB : MonoBehaviour
{
    public List<GameObject> m_items = new List<GameObject>();
    public Dictionary<string, GameObject> m_itemByName = new Dictionary<string, GameObject>();

    public void UpdateItemHashes()
    {
        m_itemByName.Clear();
        foreach (GameObject item in m_items)
            m_itemByName[item.name] = item;
    }
}

public class Localization
{
    public static Localization instance = new Localization();

    public string m_language = "English";
    public Dictionary<string, string> m_words = new Dictionary<string, string>();

    /// <summary>
    /// This stub gives the m_language field, which starts as "English", unlike the game, which
    /// reads the player's chosen language.
    /// </summary>
    public string GetSelectedLanguage() => m_language;

    public void AddWord(string key, string text)
    {
        m_words[key] = text;
    }

    public string Localize(string text)
    {
        foreach (KeyValuePair<string, string> word in m_words)
            text = text.Replace("$" + word.Key, word.Value);
        return text;
    }
}

public class StatusEffect : UnityEngine.Object
{
}

public class EffectList
{
    public void Create(Vector3 basePos, Quaternion baseRot, Transform baseParent = null, float scale = 1f)
    {
    }
}

public class CharacterAnimEvent
{
    public void FreezeFrame(float delay)
    {
    }
}

public class DamageText
{
    public enum TextType
    {
        Normal,
        Blocked,
    }

    public static DamageText instance = new DamageText();

    public void ShowText(TextType type, Vector3 pos, float amount)
    {
    }
}

public class ZNetScene
{
    public static ZNetScene instance = new ZNetScene();

    public void Destroy(GameObject go)
    {
    }
}

public class Vagon : MonoBehaviour
{
    public Character m_attachedTo;

    public bool IsAttached(Character character) => m_attachedTo == character;
}

public class Heightmap : MonoBehaviour
{
}
