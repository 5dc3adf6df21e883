// Stand-in for the ItemManager library, which is not served by any registry; it is compiled into the plug-in, as mods
// include it, so that it finds the asset bundle among the plug-in's own resources. The game's item, recipe, drop and
// prefab tables are not rebuilt: each Item and prefab is listed here, where the host reads it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace ItemManager
{
  public enum CraftingTable
  {
    Forge,
    MageTable
  }

  public class LocalizeKey : Dictionary<string, string>
  {
    public void English(string text) => this[nameof(English)] = text;
    public void Spanish(string text) => this[nameof(Spanish)] = text;
    public void Portuguese_Brazilian(string text) => this[nameof(Portuguese_Brazilian)] = text;

    // As the game does, a language with no text, or an unknown one, shows the English text.
    public string Localize(string language) => TryGetValue(language, out string? text) ? text : this[nameof(English)];
  }

  public class DropTargets : List<(string Creature, float Chance, int Min, int Max)>
  {
    public void Add(string creatureName, float chance, int min, int max) => Add((creatureName, chance, min, max));
  }

  public class CraftingStationList : List<(CraftingTable Table, int Level)>
  {
    public void Add(CraftingTable table, int level) => Add((table, level));
  }

  public class RequirementList : List<(string Item, int Amount)>
  {
    public void Add(string itemName, int amount) => Add((itemName, amount));
  }

  public class Item
  {
    public static readonly List<Item> RegisteredItems = [];

    public readonly GameObject Prefab;
    public readonly LocalizeKey Name = [];
    public readonly LocalizeKey Description = [];
    public readonly DropTargets DropsFrom = [];
    public readonly CraftingStationList Crafting = [];
    public readonly RequirementList RequiredItems = [];
    public readonly RequirementList RequiredUpgradeItems = [];
    public int CraftAmount = 1;
    public ConfigEntryBase? RecipeIsActive;

    public Item(string assetBundleFileName, string prefabName, string folderName = "assets")
    {
      Prefab = PrefabManager.LoadPrefab(assetBundleFileName, prefabName, folderName);
      RegisteredItems.Add(this);
    }

    // Read when asked, so that a reloaded config file takes effect at once.
    public bool RecipeEnabled => RecipeIsActive is null || Convert.ToInt32(RecipeIsActive.BoxedValue) != 0;

    // Stands for the game's icon renderer, which is not rebuilt: the placeholder bundle has no art to draw.
    public void Snapshot(float lightIntensity = 1.3f)
    {
    }
  }

  public static class PrefabManager
  {
    public static readonly List<GameObject> RegisteredPrefabs = [];
    private static readonly Dictionary<string, AssetBundle> AssetBundles = [];

    public static GameObject RegisterPrefab(string assetBundleFileName, string prefabName, string folderName = "assets")
    {
      GameObject prefab = LoadPrefab(assetBundleFileName, prefabName, folderName);
      RegisteredPrefabs.Add(prefab);
      return prefab;
    }

    internal static GameObject LoadPrefab(string assetBundleFileName, string prefabName, string folderName)
    {
      if (!AssetBundles.TryGetValue(assetBundleFileName, out AssetBundle? bundle))
      {
        Assembly assembly = Assembly.GetExecutingAssembly();
        string resource = assembly.GetManifestResourceNames().Single(name => name.EndsWith($"{folderName}.{assetBundleFileName}"));
        AssetBundles[assetBundleFileName] = bundle = AssetBundle.LoadFromStream(assembly.GetManifestResourceStream(resource)!);
      }
      return bundle.LoadAsset<GameObject>(prefabName)
             ?? throw new InvalidOperationException($"The asset bundle {assetBundleFileName} has no prefab named {prefabName}.");
    }
  }
}
