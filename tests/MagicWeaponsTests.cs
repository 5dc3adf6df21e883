/*
 * Tests the plug-in through one shared StartedPlugin fixture, which points BepInEx at a fresh
 * temporary config folder, pre-writes a config file with the ice sword recipe switched Off, starts
 * the plug-in on a GameObject, and records the file and recipe switches as they stood right after
 * start. The tests then read what the plug-in registered in the ItemManager and ServerSync stubs'
 * static lists. Tests that rewrite or delete the config file depend on the plug-in's watcher
 * reacting on another thread, so they poll with WaitUntil or sleep before asserting. The last test
 * destroys the GameObject and checks that OnDestroy wrote the file.
 */
using System.Reflection;
using BepInEx.Configuration;
using ItemManager;
using ServerSync;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace MagicWeapons.Tests;

// Starts the plug-in once, as the game does: its statics read BepInEx.Paths.ConfigPath once and live as long as the process.
public sealed class StartedPlugin
{
  public readonly string ConfigFile;
  public readonly GameObject Manager = new("BepInEx_Manager");
  public readonly MagicWeaponsPlugin Plugin;
  public readonly string FileAtStart;
  public readonly bool[] RecipesEnabledAtStart;
  /// <summary>
  /// Collects everything written to the console, including the plug-in's log lines, so tests can
  /// search it through Log.
  /// </summary>
  private readonly StringWriter _console = new();

  public StartedPlugin()
  {
    // Must be set before AddComponent, because BaseUnityPlugin's constructor builds the config
    // file path from Paths.ConfigPath.
    BepInEx.Paths.ConfigPath = Directory.CreateTempSubdirectory("MagicWeapons").FullName;
    ConfigFile = Path.Combine(BepInEx.Paths.ConfigPath, "SyneVik.MagicWeapons.cfg");
    // The file has no General section and holds only the ice sword switch, so start-up must add
    // the other entries while keeping this Off value.
    File.WriteAllText(ConfigFile, "[2 - Recipes]\nmagic_ice_sword IsRecipeEnabled = Off\n");
    // Synchronized because log lines from the watcher's thread and the test thread can be written
    // at the same time.
    Console.SetOut(TextWriter.Synchronized(_console));
    Plugin = Manager.AddComponent<MagicWeaponsPlugin>();
    FileAtStart = File.ReadAllText(ConfigFile);
    // Snapshotted here because the fixture is shared and other tests flip these switches later.
    RecipesEnabledAtStart = Recipes.Select(recipe => recipe.RecipeEnabled).ToArray();
  }

  /// <summary>
  /// Items with at least one crafting station are the weapons (12); materials have none.
  /// </summary>
  public static IEnumerable<Item> Recipes => Item.RegisteredItems.Where(item => item.Crafting.Count > 0);

  public string Log => _console.ToString();

  /// <summary>
  /// Rewrites the whole file, so every other recipe line is absent and keeps its value in memory.
  /// </summary>
  public void WriteRecipeSwitch(string value) =>
    File.WriteAllText(ConfigFile, $"[1 - General]\nLock Configuration = On\n[2 - Recipes]\nmagic_ice_sword IsRecipeEnabled = {value}\n");

  public static bool WaitUntil(Func<bool> condition)
  {
    // Polls at most 100 times, 50 ms apart, so about five seconds, then returns a final check of
    // the condition.
    for (int tries = 0; tries < 100 && !condition(); tries++) Thread.Sleep(50);
    return condition();
  }
}

public class MagicWeaponsTests(StartedPlugin started) : IClassFixture<StartedPlugin>
{
  private static Item Find(string prefab) => Item.RegisteredItems.Single(item => item.Prefab.name == prefab);

  [Fact]
  public void StartRegistersEveryItemFromThePlaceholderBundle()
  {
    // 20 is the 12 weapons plus the 8 materials counted below.
    Assert.Equal(20, Item.RegisteredItems.Count);
  }

  [Fact]
  public void ConfigFileIsWrittenSyncedAndKeepsTheValueItHeldAtStart()
  {
    Assert.Contains("[1 - General]", started.FileAtStart);
    Assert.Contains("## If on, the configuration is locked and can be changed by server admins only. [Synced with Server]\nLock Configuration = On", started.FileAtStart);
    Assert.Contains("[2 - Recipes]", started.FileAtStart);
    Assert.Contains("## Determines if the recipe is enabled for this prefab [Synced with Server]\nmagic_ice_sword IsRecipeEnabled = Off", started.FileAtStart);
    // The expected list holds only if magic_ice_sword is the first recipe registered, which the
    // last test also relies on through First().
    Assert.Equal([false, .. Enumerable.Repeat(true, 11)], started.RecipesEnabledAtStart);

    // The plug-in keeps its ConfigSync in a private static field, so it is read by reflection.
    var configSync = (ConfigSync)typeof(MagicWeaponsPlugin).GetField("ConfigSync", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
    // Bind returns the existing entry for a section and key that are already bound, so Same proves
    // the lock entry was handed to AddLockingConfigEntry.
    Assert.Same(started.Plugin.Config.Bind("1 - General", "Lock Configuration", MagicWeaponsPlugin.Toggle.On), configSync.LockingConfigEntry);
    // The cast assumes every synced entry is a Toggle entry; any other type would fail the test.
    Assert.All(configSync.SyncedConfigEntries.Cast<SyncedConfigEntry<MagicWeaponsPlugin.Toggle>>(), entry => Assert.True(entry.SynchronizedConfig));
  }

  [Fact]
  public void MaterialsShowTheirNameInEachLanguageAndFallBackToEnglish()
  {
    Assert.Equal(8, Item.RegisteredItems.Count(item => item.Crafting.Count == 0));
    Item lightningGem = Find("lightning_gem_mw");
    Assert.Equal("Lightning Gem", lightningGem.Name.Localize("English"));
    Assert.Equal("Gema relámpago", lightningGem.Name.Localize("Spanish"));
    Assert.Equal("Gema de Relâmpago", lightningGem.Name.Localize("Portuguese_Brazilian"));
    Item earthGem = Find("earth_gem_mw");
    // Spanish must give the same description as English, which the LocalizeKey fallback yields
    // when no Spanish text is set.
    Assert.Equal(earthGem.Description.Localize("English"), earthGem.Description.Localize("Spanish"));
    Assert.Equal("Gema de la Tierra", earthGem.Name.Localize("Spanish"));
  }

  [Fact]
  public void CreaturesDropTheMaterials()
  {
    Assert.Equal(9, Item.RegisteredItems.Sum(item => item.DropsFrom.Count));
    // Chance is a fraction, so 0.6f is a 60 percent drop of exactly one item.
    Assert.Equal([("Fenring", 0.6f, 1, 1), ("Fenring_Cultist", 0.6f, 1, 1)], Find("fenrir_blood_mw").DropsFrom);
    Assert.Equal([("Eikthyr", 1.0f, 1, 2)], Find("lightning_gem_mw").DropsFrom);
    Assert.Equal([("StoneGolem", 0.3f, 1, 2)], Find("water_bottle_mw").DropsFrom);
  }

  [Fact]
  public void WeaponsHaveTheirRecipes()
  {
    Assert.Equal(12, StartedPlugin.Recipes.Count());
    Item iceSword = Find("magic_ice_sword");
    Assert.Equal([(CraftingTable.Forge, 3)], iceSword.Crafting);
    Assert.Equal([("Iron", 30), ("FreezeGland", 10)], iceSword.RequiredItems);
    Assert.Equal([("Iron", 20), ("FreezeGland", 10)], iceSword.RequiredUpgradeItems);
    Assert.Equal(1, iceSword.CraftAmount);
    Item staff = Find("magic_green_staff");
    Assert.Equal("Nature's Lament", staff.Name.Localize("English"));
    Assert.Equal([(CraftingTable.MageTable, 1)], staff.Crafting);
    Assert.Equal([("YggdrasilWood", 20), ("Guck", 4), ("Eitr", 15)], staff.RequiredItems);
  }

  [Fact]
  public void EditingTheConfigFileSwitchesThatRecipeAlone()
  {
    started.WriteRecipeSwitch("On");
    // First switches everything On, so the following Off shows that only the ice sword changes: 12
    // recipes minus 1 gives the 11 checked below.
    Assert.True(StartedPlugin.WaitUntil(() => StartedPlugin.Recipes.All(recipe => recipe.RecipeEnabled)));
    started.WriteRecipeSwitch("Off");
    Assert.True(StartedPlugin.WaitUntil(() => !Find("magic_ice_sword").RecipeEnabled));
    Assert.Equal(11, StartedPlugin.Recipes.Count(recipe => recipe.RecipeEnabled));
    Assert.Contains("[Debug  :MagicWeapons] ReadConfigValues called", started.Log);
  }

  [Fact]
  public void AMalformedOrDeletedFileLeavesTheRecipesAsTheyWere()
  {
    started.WriteRecipeSwitch("On");
    Assert.True(StartedPlugin.WaitUntil(() => StartedPlugin.Recipes.All(recipe => recipe.RecipeEnabled)));
    // Maybe does not convert to Toggle, so the stub's Reload throws and the plug-in is expected to
    // log the two error lines and leave the entries unchanged.
    started.WriteRecipeSwitch("Maybe");
    Assert.True(StartedPlugin.WaitUntil(() => started.Log.Contains("[Error  :MagicWeapons] There was an issue loading your SyneVik.MagicWeapons.cfg")));
    Assert.Contains("[Error  :MagicWeapons] Please check your config entries for spelling and format!", started.Log);
    Assert.All(StartedPlugin.Recipes, recipe => Assert.True(recipe.RecipeEnabled));

    File.Delete(started.ConfigFile);
    // The fixed sleep gives the watcher time to react, since there is no event to wait on for a
    // deletion.
    Thread.Sleep(500);
    Assert.False(File.Exists(started.ConfigFile));
    Assert.All(StartedPlugin.Recipes, recipe => Assert.True(recipe.RecipeEnabled));
  }

  [Fact]
  public void ProjectilesAndEffectsAreRegistered()
  {
    Assert.Equal(["magic_spear_1H_01_projectile", "wand_lightning_projectile", "fx_lighting_flash", "staff_poisonball_projectile",
      "fx_poison_staff_explosion1", "vfx_waterhit", "vfx_firehit"], PrefabManager.RegisteredPrefabs.Select(prefab => prefab.name));
  }

  [Fact]
  public void DestroyingThePluginSavesAValueChangedInMemory()
  {
    // Deleted first so that the file read afterwards can only be one that OnDestroy wrote.
    File.Delete(started.ConfigFile);
    ConfigEntryBase recipeSwitch = StartedPlugin.Recipes.First().RecipeIsActive!;
    // Changes the value in memory only; the file on disk does not see it until something saves.
    recipeSwitch.BoxedValue = MagicWeaponsPlugin.Toggle.Off;
    // Destroy sends OnDestroy to each component of the GameObject, which here is the plug-in.
    Object.Destroy(started.Manager);
    Assert.Contains("magic_ice_sword IsRecipeEnabled = Off", File.ReadAllText(started.ConfigFile));
  }
}
