// Stand-in for BepInEx, the mod loader that loads this plug-in. Only the members that src/ calls:
// the loader's part (Logger and Config made from the plug-in's own BepInPlugin attribute), a log
// source writing to the console, and a small working .cfg file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        /// <summary>
        /// The version argument is dropped here, unlike BepInEx, whose attribute keeps it as
        /// Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }

        public string GUID { get; }
        public string Name { get; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(info.Name);
            // The path is relative to the working directory, unlike BepInEx, which puts the file
            // under its own config folder.
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }

        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string m_sourceName;

        public ManualLogSource(string sourceName) => m_sourceName = sourceName;

        public void LogInfo(object data) => Console.WriteLine("[Info   :" + m_sourceName + "] " + data);
    }
}

namespace BepInEx.Configuration
{
    /// <summary>
    /// Reads "[Section]" and "Key = Value" lines; writes every bound entry back when the file is
    /// missing or lacks one of them.
    /// </summary>
    public class ConfigFile
    {
        private readonly string m_path;
        private readonly Dictionary<(string, string), string> m_fileValues = new();
        private readonly List<ConfigEntryBase> m_entries = new();
        private bool m_lacksEntries;

        public ConfigFile(string path)
        {
            m_path = Path.GetFullPath(path);
            m_lacksEntries = !File.Exists(m_path);
            if (m_lacksEntries)
                return;
            string section = "";
            foreach (string raw in File.ReadAllLines(m_path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (equals > 0)
                    m_fileValues[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
            => Bind(section, key, defaultValue, new ConfigDescription(description));

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            var entry = new ConfigEntry<T>(section, key, configDescription) { Value = defaultValue };
            if (m_fileValues.TryGetValue((section, key), out string text))
                entry.Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            else
                m_lacksEntries = true;
            m_entries.Add(entry);
            if (m_lacksEntries)
                Save();
            return entry;
        }

        private void Save()
        {
            var text = new StringBuilder();
            // No setting type or default value lines are written, unlike BepInEx.
            foreach (IGrouping<string, ConfigEntryBase> section in m_entries.GroupBy(e => e.Section))
            {
                text.AppendLine("[" + section.Key + "]").AppendLine();
                foreach (ConfigEntryBase entry in section)
                {
                    foreach (string line in entry.Description.Description.Split('\n'))
                        text.AppendLine("## " + line);
                    if (entry.Description.AcceptableValues != null)
                        text.AppendLine("# Acceptable value range: " + entry.Description.AcceptableValues);
                    text.AppendLine(entry.Key + " = " + Convert.ToString(entry.BoxedValue, CultureInfo.InvariantCulture));
                    text.AppendLine();
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(m_path));
            File.WriteAllText(m_path, text.ToString());
        }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null)
        {
            Description = description;
            AcceptableValues = acceptableValues;
        }

        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
    }

    public abstract class AcceptableValueBase
    {
        public abstract object Clamp(object value);
    }

    /// <summary>
    /// A minimum above the maximum is not checked, unlike BepInEx, which throws.
    /// </summary>
    public class AcceptableValueRange<T> : AcceptableValueBase where T : IComparable
    {
        private readonly T m_min;
        private readonly T m_max;

        public AcceptableValueRange(T minValue, T maxValue)
        {
            m_min = minValue;
            m_max = maxValue;
        }

        public override object Clamp(object value)
            => m_min.CompareTo(value) > 0 ? m_min : m_max.CompareTo(value) < 0 ? m_max : value;

        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "From {0} to {1}", m_min, m_max);
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(string section, string key, ConfigDescription description)
        {
            Section = section;
            Key = key;
            Description = description;
        }

        public string Section { get; }
        public string Key { get; }
        public ConfigDescription Description { get; }
        public abstract object BoxedValue { get; }
    }

    /// <summary>
    /// Value is read live; setting it, from the file or at run time, clamps it into the range.
    /// </summary>
    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T m_value;

        internal ConfigEntry(string section, string key, ConfigDescription description)
            : base(section, key, description) { }

        public T Value
        {
            get => m_value;
            // Setting Value neither saves the file nor raises SettingChanged, unlike BepInEx.
            set => m_value = Description.AcceptableValues == null ? value : (T)Description.AcceptableValues.Clamp(value);
        }

        public override object BoxedValue => m_value;
    }
}
