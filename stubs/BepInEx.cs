// Stand-in for the BepInEx mod loader: the plugin attributes, BaseUnityPlugin with its config
// file, and the log sources. Not part of the plugin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID;
        public string Name;
        public string Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency = 1,
            SoftDependency = 2,
        }

        public string DependencyGUID;
        public DependencyFlags Flags;

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        public string ProcessName;

        public BepInProcess(string ProcessName)
        {
            this.ProcessName = ProcessName;
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            string guid = GetType().GetCustomAttribute<BepInPlugin>().GUID;
            // The path here is relative to the working folder, unlike BepInEx, which places the
            // file under its own config folder.
            Config = new ConfigFile(Path.Combine("BepInEx", "config", guid + ".cfg"));
        }
    }
}

namespace BepInEx.Configuration
{
    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        public T MinValue;
        public T MaxValue;

        public AcceptableValueRange(T minValue, T maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public override object Clamp(object value)
        {
            if (MinValue.CompareTo(value) > 0)
                return MinValue;
            if (MaxValue.CompareTo(value) < 0)
                return MaxValue;
            return value;
        }
    }

    public class ConfigDescription
    {
        public string Description;
        public AcceptableValueBase AcceptableValues;

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }
    }

    public abstract class ConfigEntryBase
    {
        public string Section;
        public string Key;
        public ConfigDescription Description;

        public abstract object BoxedValue { get; }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        /// <summary>
        /// Setting Value here only stores it, unlike BepInEx, whose setter clamps to
        /// AcceptableValues, raises SettingChanged and can save the file.
        /// </summary>
        public T Value { get; set; }

        public override object BoxedValue => Value;
    }

    /// <summary>
    /// Reads the saved "Key = value" lines of each section when created; every Bind rewrites the
    /// whole file with the entries bound so far.
    /// </summary>
    public class ConfigFile
    {
        public string ConfigFilePath;
        private readonly Dictionary<string, string> m_savedValues = new Dictionary<string, string>();
        private readonly List<ConfigEntryBase> m_entries = new List<ConfigEntryBase>();

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (!File.Exists(configPath))
                return;
            string section = "";
            foreach (string rawLine in File.ReadAllLines(configPath))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && line.Contains('='))
                {
                    int split = line.IndexOf('=');
                    m_savedValues[section + "." + line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription = null)
        {
            object value = defaultValue;
            if (m_savedValues.TryGetValue(section + "." + key, out string saved))
            {
                try
                {
                    value = Convert.ChangeType(saved, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (FormatException)
                {
                }
            }
            if (configDescription?.AcceptableValues != null)
                value = configDescription.AcceptableValues.Clamp(value);

            ConfigEntry<T> entry = new ConfigEntry<T> { Section = section, Key = key, Description = configDescription, Value = (T)value };
            // A second Bind of the same section and key adds a second entry here, and Save writes
            // it twice; BepInEx instead returns the entry already bound.
            m_entries.Add(entry);
            Save();
            return entry;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)));
            using StreamWriter writer = new StreamWriter(ConfigFilePath);
            string section = null;
            foreach (ConfigEntryBase entry in m_entries.OrderBy(e => e.Section, StringComparer.Ordinal))
            {
                if (entry.Section != section)
                {
                    section = entry.Section;
                    writer.WriteLine($"[{section}]");
                    writer.WriteLine();
                }
                foreach (string line in (entry.Description?.Description ?? "").Split('\n'))
                    writer.WriteLine("## " + line);
                writer.WriteLine($"{entry.Key} = {Convert.ToString(entry.BoxedValue, CultureInfo.InvariantCulture)}");
                writer.WriteLine();
            }
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName;

        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public void LogInfo(object data) => Log("Info", data);

        public void LogWarning(object data) => Log("Warning", data);

        public void LogError(object data) => Log("Error", data);

        private void Log(string level, object data)
        {
            Console.WriteLine($"[{level,-7}:{SourceName}] {data}");
        }
    }

    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName)
        {
            // In this stub the source goes into no registry and writes to Console itself, unlike
            // BepInEx, which registers it in Logger.Sources and sends it to listeners.
            return new ManualLogSource(sourceName);
        }
    }
}
