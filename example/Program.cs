// Plays BepInEx's part in the game, and no more: adds MagicWeaponsPlugin to a GameObject, which sends it Awake; shows
// what it registered; waits for Enter while the plug-in watches its config file; then destroys the GameObject, which
// sends the plug-in OnDestroy. Usage: dotnet run --project example -- [English|Spanish|Portuguese_Brazilian]
using ItemManager;
using MagicWeapons;
using UnityEngine;
using Object = UnityEngine.Object;

// The language name is a key of LocalizeKey, and a name it lacks shows the English text.
string language = args.Length > 0 ? args[0] : "English";
GameObject manager = new("BepInEx_Manager");
// Items and prefabs are registered during Awake, so everything below reads the lists that Awake
// filled.
MagicWeaponsPlugin plugin = manager.AddComponent<MagicWeaponsPlugin>();

Console.WriteLine($"Items ({language}):");
foreach (Item item in Item.RegisteredItems)
  Console.WriteLine($"  {item.Prefab.name}: {item.Name.Localize(language)} - {item.Description.Localize(language)}");
PrintRecipes();
Console.WriteLine("Drops:");
foreach (Item item in Item.RegisteredItems)
foreach (var drop in item.DropsFrom)
  Console.WriteLine($"  {drop.Creature} drops {item.Prefab.name} at {drop.Chance * 100:0}% x{drop.Min}-{drop.Max}");
Console.WriteLine("Registered prefabs: " + string.Join(", ", PrefabManager.RegisteredPrefabs.Select(prefab => prefab.name)));

Console.WriteLine($"Watching {plugin.Config.ConfigFilePath}: edit it, then press Enter.");
Console.ReadLine();
// Printed again so that an edit saved to the config file while waiting shows up in each recipe's
// enabled state.
PrintRecipes();
Object.Destroy(manager);

void PrintRecipes()
{
  Console.WriteLine("Recipes:");
  foreach (Item item in Item.RegisteredItems.Where(item => item.Crafting.Count > 0))
    Console.WriteLine($"  {item.Prefab.name} at {string.Join(", ", item.Crafting.Select(station => $"{station.Table} level {station.Level}"))}"
                      + $" from {List(item.RequiredItems)}, upgraded with {List(item.RequiredUpgradeItems)},"
                      + $" makes {item.CraftAmount}, {(item.RecipeEnabled ? "enabled" : "disabled")}");
}

string List(RequirementList requirements) => string.Join(", ", requirements.Select(requirement => $"{requirement.Item} {requirement.Amount}"));
