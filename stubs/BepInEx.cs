// Stand-in for BepInEx, the mod loader that loads the plug-in in the game; it is not served by any registry, so only
// the members that MagicWeapons and its host example call are written here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
  [AttributeUsage(AttributeTargets.Class)]
  public class BepInPlugin(string GUID, string Name, string Version) : Attribute
  {
    public string GUID { get; } = GUID;
    public string Name { get; } = Name;
    public string Version { get; } = Version;
  }

  public static class Paths
  {
    public static string ConfigPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
  }

  public static class ThreadingHelper
  {
    // BepInEx's main-thread queue; with no main loop here, watcher events run on the watcher's thread.
    public static ISynchronizeInvoke? SynchronizingObject => null;
  }

  public abstract class BaseUnityPlugin : MonoBehaviour
  {
    protected BaseUnityPlugin() =>
      Config = new ConfigFile(Path.Combine(Paths.ConfigPath, GetType().GetCustomAttribute<BepInPlugin>()!.GUID + ".cfg"));

    public ConfigFile Config { get; }
  }
}

namespace BepInEx.Configuration
{
  public class ConfigDescription(string description, object? acceptableValues = null, params object[] tags)
  {
    public string Description { get; } = description;
    /// <summary>
    /// Accepted and stored only; unlike BepInEx, which clamps a value set on an entry to its
    /// acceptable values, nothing here reads it.
    /// </summary>
    public object? AcceptableValues { get; } = acceptableValues;
    public object[] Tags { get; } = tags;
  }

  public abstract class ConfigEntryBase(Type settingType, ConfigDescription description)
  {
    public Type SettingType { get; } = settingType;
    public ConfigDescription Description { get; } = description;
    public abstract object BoxedValue { get; set; }

    public string GetSerializedValue() => TypeDescriptor.GetConverter(SettingType).ConvertToInvariantString(BoxedValue)!;

    /// <summary>
    /// A value that fails to convert throws here, whereas BepInEx's own SetSerializedValue catches
    /// the failure, logs a warning and keeps the old value.
    /// </summary>
    public void SetSerializedValue(string value) =>
      BoxedValue = TypeDescriptor.GetConverter(SettingType).ConvertFromInvariantString(value)!;
  }

  public class ConfigEntry<T>(T value, ConfigDescription description) : ConfigEntryBase(typeof(T), description)
  {
    public T Value { get; set; } = value;

    public override object BoxedValue
    {
      get => Value!;
      set => Value = (T)value;
    }
  }

  public class ConfigFile
  {
    private readonly Dictionary<(string Section, string Key), ConfigEntryBase> _entries = [];
    private readonly Dictionary<(string Section, string Key), string> _orphanedValues = [];

    public ConfigFile(string configPath)
    {
      ConfigFilePath = configPath;
      if (File.Exists(configPath)) Reload();
    }

    public string ConfigFilePath { get; }

    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription? configDescription = null)
    {
      if (_entries.TryGetValue((section, key), out ConfigEntryBase? bound)) return (ConfigEntry<T>)bound;
      ConfigEntry<T> entry = new(defaultValue, configDescription ?? new ConfigDescription(""));
      if (_orphanedValues.Remove((section, key), out string? value)) entry.SetSerializedValue(value);
      _entries[(section, key)] = entry;
      Save();
      return entry;
    }

    // Reads the file back into the bound entries; a value that does not read as its entry's type throws.
    public void Reload()
    {
      string section = "";
      foreach (string line in File.ReadAllLines(ConfigFilePath))
      {
        string text = line.Trim();
        if (text.StartsWith('[') && text.EndsWith(']')) section = text[1..^1];
        else if (!text.StartsWith('#') && text.Split('=', 2) is [var key, var value])
        {
          (string, string) definition = (section, key.Trim());
          if (_entries.TryGetValue(definition, out ConfigEntryBase? entry)) entry.SetSerializedValue(value.Trim());
          else _orphanedValues[definition] = value.Trim();
        }
      }
    }

    public void Save()
    {
      StringBuilder text = new();
      foreach (string section in _entries.Keys.Concat(_orphanedValues.Keys).Select(key => key.Section).Distinct())
      {
        text.AppendLine($"[{section}]").AppendLine();
        foreach (var (key, entry) in _entries.Where(pair => pair.Key.Section == section))
          text.AppendLine($"## {entry.Description.Description}").AppendLine($"{key.Key} = {entry.GetSerializedValue()}").AppendLine();
        foreach (var (key, value) in _orphanedValues.Where(pair => pair.Key.Section == section))
          text.AppendLine($"{key.Key} = {value}").AppendLine();
      }
      Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath)!);
      File.WriteAllText(ConfigFilePath, text.ToString());
    }
  }
}

namespace BepInEx.Logging
{
  public static class Logger
  {
    public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
  }

  // Writes each line to the console with its level and source name, as BepInEx's console does.
  public class ManualLogSource(string sourceName)
  {
    public string SourceName { get; } = sourceName;

    public void LogDebug(object data) => Console.WriteLine($"[Debug  :{SourceName}] {data}");

    public void LogError(object data) => Console.WriteLine($"[Error  :{SourceName}] {data}");
  }
}
