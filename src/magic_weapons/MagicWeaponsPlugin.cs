/*
 * Registers custom weapons, crafting gems and creature-drop materials through ItemManager, and
 * binds each weapon's recipe switch as a server-synced BepInEx config entry. Awake does all the
 * work in a fixed order: it binds the lock toggle, creates the material items with localized names
 * and drop sources, and creates each weapon with its station, costs and enable toggle. It then
 * registers extra projectile and effect prefabs, applies Harmony patches and starts a file
 * watcher. Recipes name the material items only by their prefab-name strings, so a renamed prefab
 * must also be renamed in every cost list. The watcher reloads the config file when it changes on
 * disk, and OnDestroy saves it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using ItemManager;
using JetBrains.Annotations;
using ServerSync;
using UnityEngine;
using UnityEngine.UI;
using Paths = BepInEx.Paths;
using ThreadingTimer = System.Threading.Timer;
using Object = UnityEngine.Object;

namespace MagicWeapons
{
  [BepInPlugin(ModGUID, ModName, ModVersion)]
  public class MagicWeaponsPlugin : BaseUnityPlugin
  {
    internal const string ModName = "MagicWeapons";
    internal const string ModVersion = "1.1.1";
    internal const string Author = "SyneVik";
    /// <summary>
    /// The plugin id is Author and ModName joined by a dot. The same string keys the BepInPlugin
    /// attribute, the Harmony instance, the ConfigSync instance and the config file name, so
    /// changing it moves all four together.
    /// </summary>
    private const string ModGUID = Author + "." + ModName;
    /// <summary>
    /// Only this exact file name is matched by the watcher filter in SetupWatcher.
    /// </summary>
    private static string ConfigFileName = ModGUID + ".cfg";
    /// <summary>
    /// Built from the same config folder that the watcher observes. ReadConfigValues checks this
    /// path, not the path in the event, before it reloads.
    /// </summary>
    private static string ConfigFileFullPath = BepInEx.Paths.ConfigPath + Path.DirectorySeparatorChar + ConfigFileName;
    internal static string ConnectionError = "";
    /// <summary>
    /// Shared static log source named after ModName; the watcher handler writes its debug and error
    /// messages here.
    /// </summary>
    public static readonly ManualLogSource MagicWeaponsLogger =
      BepInEx.Logging.Logger.CreateLogSource(ModName);
    /// <summary>
    /// Harmony instance keyed by the plugin id. PatchAll at the end of Awake uses it, so every
    /// patch it applies is grouped under that id.
    /// </summary>
    private readonly Harmony _harmony = new(ModGUID);

    /*--------------------------------------------------------------------------------------------------_*/
    private static readonly ServerSync.ConfigSync ConfigSync = new(ModGUID)
        { DisplayName = ModName, CurrentVersion = ModVersion, MinimumRequiredVersion = ModVersion };

    /// <summary>
    /// Kept in a field because ConfigSync must be handed this exact entry as its locking entry. The
    /// entry's own description says that when it is On, only server admins can change the synced
    /// settings.
    /// </summary>
    private static ConfigEntry<Toggle>? _serverConfigLocked;
    /// <summary>
    /// Scratch slot reused by every recipe block. Each block overwrites it and immediately hands
    /// the new entry to its Item, so after Awake it holds only the last entry bound
    /// (magic_lightning_wand). The per-weapon switches live on the Items, not here.
    /// </summary>
    private static ConfigEntry<Toggle>? _recipeIsActiveConfig = null;
    /*--------------------------------------------------------------------------------------------------_*/
public void Awake()
{

    // Bound first and through the config helper, so the lock toggle is itself a synced entry. It
    // defaults to On.
    _serverConfigLocked = config("1 - General", "Lock Configuration", Toggle.On,
        "If on, the configuration is locked and can be changed by server admins only.");
    // Marks the lock toggle as the entry that decides whether clients may keep their own values
    // for the other synced entries.
    ConfigSync.AddLockingConfigEntry(_serverConfigLocked);        

    // Crude amalgam to make these weapons with the correct recipe config menu items

    var MagicLightningGem = new Item("magicweapons","lightning_gem_mw", "assets");
        // Every Item here is built with the same "magicweapons" and "assets" arguments; only the
        // middle prefab name differs. That prefab name is also the id that weapon recipes use as a
        // cost, for example lightning_gem_mw in the spear and wand recipes.
        MagicLightningGem.Name.English("Lightning Gem");
        MagicLightningGem.Name.Portuguese_Brazilian("Gema de Relâmpago");
        MagicLightningGem.Name.Spanish("Gema relámpago");
        MagicLightningGem.Description.English("A skyblue gemstone that when you look closely, you can see a small lighting storm swirling inside.");
        MagicLightningGem.Description.Portuguese_Brazilian("Uma gema azul celeste em que se pode ver uma pequena tempestade turbilhonando no interior.");
        MagicLightningGem.Description.Spanish("Una gema azul cielo que cuando la miras de cerca puedes ver una pequeña tormenta de rayos arremolinándose en su interior.");   

    var MagicWindGem = new Item("magicweapons","wind_gem_mw", "assets");
        // wind_gem_mw is the only extra cost of MagicWindAxe, both to craft and to upgrade.
        MagicWindGem.Name.English("Wind Gem");
        MagicWindGem.Name.Portuguese_Brazilian("Gema de Vento");
        MagicWindGem.Name.Spanish("Gema del viento");
        MagicWindGem.Description.English("A turquiose gemstone that feels cool to the touch and seems to generate brief gusts of air that swirl about it for a moment before dissipating.");
        MagicWindGem.Description.Portuguese_Brazilian("Uma gema turquesa que é fria ao toque e parece gerar breves rajadas de vento que rodopiam ao redor dela por instantes antes de dissiparem.");
        MagicWindGem.Description.Spanish("Una gema turquesa que se siente fría al tacto y parece generar breves ráfagas de aire que giran a su alrededor por un momento antes de disiparse.");   

    var MoonGem = new Item("magicweapons", "moon_gem_mw", "assets");
        // moon_gem_mw is required in equal amounts, 10 each, to craft and to upgrade
        // MagicMoonSword.
        MoonGem.Name.English("Moon Gem");
        MoonGem.Name.Portuguese_Brazilian("Gema da Lua");
        MoonGem.Name.Spanish("Gema lunar"); 
        MoonGem.Description.English("A translucent gemstone that is oddly heavy in your hand and cool to the touch.");
        MoonGem.Description.Portuguese_Brazilian("Uma gema translúcida que é estranhamente pesada na sua mão e fria ao toque.");
        MoonGem.Description.Spanish("Una gema translúcida que es extrañamente pesada en la mano y fría al tacto.");  
    
    //Drop Table Items
    var FenrirBlood = new Item("magicweapons", "fenrir_blood_mw", "assets");
        // fenrir_blood_mw is a cost of MagicDarknessScythe: 2 to craft and 1 per upgrade.
        FenrirBlood.Name.English("Fenrir's Blood");
        FenrirBlood.Name.Portuguese_Brazilian("Sangue de Fenrir");
        FenrirBlood.Name.Spanish("Sangre de Fenrir"); 
        FenrirBlood.Description.English("A bottle filled with the crimson blood collected from a Fenrir.");
        FenrirBlood.Description.Portuguese_Brazilian("Um frasco enchido com o sangue carmesim coletado de um Fenrir.");
        FenrirBlood.Description.Spanish("Una botella llena de la sangre carmesí recogida de un Fenrir.");

    var ShardOfDarkness = new Item("magicweapons","shard_of_darkness_mw", "assets");
        // shard_of_darkness_mw is the other special cost of MagicDarknessScythe: 5 to craft and 3
        // to upgrade.
        ShardOfDarkness.Name.English("Shard of Darkness");
        ShardOfDarkness.Name.Portuguese_Brazilian("Lasca das Trevas");
        ShardOfDarkness.Name.Spanish("Fragmento de oscuridad"); 
        ShardOfDarkness.Description.English("A shadowy gemstone with an otherworldly quality to it.");
        ShardOfDarkness.Description.Portuguese_Brazilian("Uma gema sombria de qualidade sobrenatural.");
        ShardOfDarkness.Description.Spanish("Una piedra preciosa sombría con una cualidad de otro mundo.");   

    var Poison = new Item("magicweapons", "bottle_of_poison_mw", "assets");
        // Localized names are set for three languages, as with every other item here.
        Poison.Name.English("Bottle of Poison");
        Poison.Name.Portuguese_Brazilian("Frasco de Veneno");
        Poison.Name.Spanish("Botella de veneno"); 
        Poison.Description.English("A bottle of the poisonous secretions and bile of various creatures you have faced.");
        Poison.Description.Portuguese_Brazilian("Um frasco com as secreções venenosas e bile de várias criaturas que você enfrentou.");
        Poison.Description.Spanish("Botella de secreciones venenosas y bilis de varias criaturas a las que te has enfrentado.");

    var EarthGem = new Item("magicweapons", "earth_gem_mw", "assets");
        // earth_gem_mw feeds MagicEarthHammer: 5 to craft and 2 to upgrade.
        EarthGem.Name.English("Earth Gem");
        EarthGem.Name.Portuguese_Brazilian("Gema da Terra");
        EarthGem.Name.Spanish("Gema de la Tierra"); 
        EarthGem.Description.English("A green-purple gemstone that is comfortably warm to the touch.");
        EarthGem.Description.Portuguese_Brazilian("Uma gema verde-roxa que é confortavelmente quente ao toque.");

    var WaterBottle = new Item("magicweapons", "water_bottle_mw", "assets");
        // water_bottle_mw is a crafting cost of MagicWaterAxe, which needs 10 of them.
        WaterBottle.Name.English("Bottle of Chilly Water");
        WaterBottle.Name.Portuguese_Brazilian("Garrafa de água gelada");
        WaterBottle.Name.Spanish("Botella de agua helada"); 
        WaterBottle.Description.English("A bottle of water found from the golems in the mountains.");
        WaterBottle.Description.Portuguese_Brazilian("Uma garrafa de água encontrada dos golems nas montanhas.");  
        WaterBottle.Description.Spanish("Botella de agua encontrada de los golems en las montañas");

    // Drop Configurations
    FenrirBlood.DropsFrom.Add("Fenring", chance: 0.6f, min: 1, max: 1);
    // A second creature is added for the same item, so Fenring and Fenring_Cultist each roll a 0.6
    // chance for one bottle. Five blood for one craft and two upgrades needs about 5 / 0.6, so
    // roughly 8 to 9 kills on average across the two creatures.
    FenrirBlood.DropsFrom.Add("Fenring_Cultist", chance: 0.6f, min: 1, max: 1);

    // A 0.4 chance of a single bottle per Blob kill.
    Poison.DropsFrom.Add("Blob", chance: 0.4f, min: 1, max: 1);

    // A chance of 1.0 means every Ghost kill yields exactly one shard. The scythe's 5-shard cost
    // is therefore exactly five kills.
    ShardOfDarkness.DropsFrom.Add("Ghost", chance: 1.0f, min: 1, max: 1);

    // With chance 1.0 and a range of 1 to 2, each gd_king kill gives one or two moon gems. The
    // sword's 10-gem craft cost thus takes between five and ten kills.
    MoonGem.DropsFrom.Add("gd_king", chance: 1.0f, min: 1, max: 2);

    // Eikthyr always yields one or two lightning gems per kill. A spear craft needing 5 gems takes
    // three to five kills, and the wand's 10 takes five to ten.
    MagicLightningGem.DropsFrom.Add("Eikthyr", chance: 1.0f, min: 1, max: 2);

    // At a 0.2 chance of one gem, the hammer's 5-gem craft cost averages 5 / 0.2 = 25
    // Greydwarf_Elite kills.
    EarthGem.DropsFrom.Add("Greydwarf_Elite", chance: 0.2f, min: 1, max: 1);

    // Each Hatchling kill has a 0.3 chance of one or two wind gems.
    MagicWindGem.DropsFrom.Add("Hatchling", chance: 0.3f, min: 1, max: 2);

    // Each StoneGolem kill has a 0.3 chance of one or two water bottles, the only listed source
    // for the water axe's 10-bottle cost.
    WaterBottle.DropsFrom.Add("StoneGolem", chance: 0.3f, min: 1, max: 2);
     

    //Recipes registration

    // Start MagicIceSword 
    var MagicIceSword = new Item("magicweapons", "magic_ice_sword", "assets");

        // This weapon uses the same untranslated name in all three languages.
        MagicIceSword.Name.English("Frorin Dauoi");
        MagicIceSword.Name.Portuguese_Brazilian("Frorin Dauoi");
        MagicIceSword.Name.Spanish("Frorin Dauoi"); 
        MagicIceSword.Description.English("A sharp blade made of frozen iron.  Premafrost adorns the blade.");
        MagicIceSword.Description.Portuguese_Brazilian("Uma lâmina afiada feita de ferro congelado. Permafrost adorna a lâmina.");
        MagicIceSword.Description.Spanish("Una hoja afilada hecha de hierro helado. Permafrost adorna la hoja.");

        // The Forge is the crafting station, and 3 is the station level passed for this weapon.
        // Most forge weapons here use 3; the fire and water axes use 4.
        MagicIceSword.Crafting.Add(CraftingTable.Forge, 3);

        // Crafting cost uses only built-in materials, so no custom drop is needed for this sword.
        MagicIceSword.RequiredItems.Add("Iron", 30);
        MagicIceSword.RequiredItems.Add("FreezeGland", 10);

        // Upgrade cost is listed apart from the craft cost. Here it needs less iron than crafting
        // (20 against 30) but the same 10 FreezeGland.
        MagicIceSword.RequiredUpgradeItems.Add("Iron", 20);
        MagicIceSword.RequiredUpgradeItems.Add("FreezeGland", 10);

        // One weapon is produced per craft; every weapon here sets the same amount.
        MagicIceSword.CraftAmount = 1;
        // Every item here that calls Snapshot passes the same 1.3f. Keep the value shared when
        // changing it so the weapons stay consistent with each other.
        MagicIceSword.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_ice_sword IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // The recipe's enabled state now follows the synced entry named "<prefab> IsRecipeEnabled"
        // in section "2 - Recipes", which defaults to On. Because the entry is synced, a locked
        // server's value replaces the client's.
        MagicIceSword.RecipeIsActive = _recipeIsActiveConfig;
    // END MagicIceSword

    // Start MagicWindAxe
    var MagicWindAxe = new Item("magicweapons", "magic_wind_axe_1H", "assets");

        // Its custom cost is wind_gem_mw, which only Hatchling drops supply.
        MagicWindAxe.Name.English("Njord's Fury");
        MagicWindAxe.Name.Portuguese_Brazilian("Fúria de Njord");
        MagicWindAxe.Name.Spanish("Furia de Njord");
        MagicWindAxe.Description.English("An axe with decorative symbols cut into the blade and a sturdy leather wrapped haft.");
        MagicWindAxe.Description.Portuguese_Brazilian("Um machado com símbolos decorativos talhados na lâmina e com um cabo resistente envolto em couro.");
        MagicWindAxe.Description.Spanish("Un hacha con símbolos decorativos tallados en la hoja y una robusta empuñadura envuelta en cuero.");

        // Forge level 3, like the ice sword.
        MagicWindAxe.Crafting.Add(CraftingTable.Forge, 3);

        MagicWindAxe.RequiredItems.Add("RoundLog", 5);
        MagicWindAxe.RequiredItems.Add("Iron", 30);
        // The string must match the prefab name given to MagicWindGem exactly, or the cost refers
        // to no item.
        MagicWindAxe.RequiredItems.Add("wind_gem_mw", 10);

        MagicWindAxe.RequiredUpgradeItems.Add("Iron", 20);
        // Upgrading needs 5 more wind gems, about 5 / (0.3 × 1.5) ≈ 11 Hatchling kills on average,
        // since each drop gives one or two.
        MagicWindAxe.RequiredUpgradeItems.Add("wind_gem_mw", 5);

        MagicWindAxe.CraftAmount = 1;
        MagicWindAxe.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_wind_axe_1H IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Binds this axe's own switch; the shared field now points at this entry instead of the
        // ice sword's.
        MagicWindAxe.RecipeIsActive = _recipeIsActiveConfig;
    // End MagicWindAxe

    // Start MagicFireAxe
    var MagicFireAxe = new Item("magicweapons", "magic_fire_axe_1H_01", "assets");

        // The first weapon here that needs Forge level 4.
        MagicFireAxe.Name.English("Freyr's Determination");
        MagicFireAxe.Name.Portuguese_Brazilian("Determinação de Freyr");
        MagicFireAxe.Name.Spanish("Determinación de Freyr");
        MagicFireAxe.Description.English("An almost primative looking axe made of rough dark metal with a haft of gnarled wood that emits cinder sparks into the air and radiates its own heat.");
        MagicFireAxe.Description.Portuguese_Brazilian("Um machado de aparência quase primitiva feito de metal escuro áspero com um cabo de madeira retorcida que emite faíscas de cinzas no ar e irradia seu próprio calor.");
        MagicFireAxe.Description.Spanish("Un hacha de aspecto casi primitivo hecha de áspero metal oscuro con un mango de madera nudosa que emite chispas de ceniza al aire e irradia su propio calor.");

        MagicFireAxe.Crafting.Add(CraftingTable.Forge, 4);

        // Craft cost is built-in materials only: ElderBark, BlackMetal and SurtlingCore.
        MagicFireAxe.RequiredItems.Add("ElderBark", 5);
        MagicFireAxe.RequiredItems.Add("BlackMetal", 30);
        MagicFireAxe.RequiredItems.Add("SurtlingCore", 10);

        MagicFireAxe.RequiredUpgradeItems.Add("BlackMetal", 20);
        MagicFireAxe.RequiredUpgradeItems.Add("SurtlingCore", 5);

        MagicFireAxe.CraftAmount = 1;
        MagicFireAxe.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_fire_axe_1H_01 IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Switch key "magic_fire_axe_1H_01 IsRecipeEnabled", defaulting to On.
        MagicFireAxe.RecipeIsActive = _recipeIsActiveConfig;
    // End MagicFireAxe

    // Start MagicWaterAxe
    var MagicWaterAxe = new Item("magicweapons", "magic_water_axe_1H_01", "assets");

        // Shares its station level (4), ElderBark and BlackMetal amounts with the fire axe, but
        // crafting takes water bottles instead of surtling cores.
        MagicWaterAxe.Name.English("Freyja's Promise");
        MagicWaterAxe.Name.Portuguese_Brazilian("A promessa de Freyja");
        MagicWaterAxe.Name.Spanish("Promesa de Freyja");
        MagicWaterAxe.Description.English("An almost primative looking axe made of rough dark metal with a haft of gnarled wood with am almost damp feel.");
        MagicWaterAxe.Description.Portuguese_Brazilian("Um machado de aparência quase primitiva feito de metal escuro áspero com um cabo de madeira retorcida com uma sensação quase úmida.");
        MagicWaterAxe.Description.Spanish("Un hacha de aspecto casi primitivo hecha de metal oscuro y áspero con un mango de madera nudosa con un tacto casi húmedo.");
        MagicWaterAxe.Crafting.Add(CraftingTable.Forge, 4);

        MagicWaterAxe.RequiredItems.Add("ElderBark", 5);
        MagicWaterAxe.RequiredItems.Add("BlackMetal", 30);
        // Ties the craft to StoneGolem drops through the water_bottle_mw prefab name.
        MagicWaterAxe.RequiredItems.Add("water_bottle_mw", 10);

        // Upgrade costs, listed separately from the craft costs above.
        MagicWaterAxe.RequiredUpgradeItems.Add("BlackMetal", 20);
        MagicWaterAxe.RequiredUpgradeItems.Add("SurtlingCore", 5);

        MagicWaterAxe.CraftAmount = 1;
        MagicWaterAxe.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_water_axe_1H_01 IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Switch key "magic_water_axe_1H_01 IsRecipeEnabled".
        MagicWaterAxe.RecipeIsActive = _recipeIsActiveConfig;
    // End MagicWaterAxe

    // Start MagicDarknessScythe
    var MagicDarknessScythe = new Item("magicweapons", "magic_darkness_scythe", "assets");

        // The only weapon that combines two custom drops in its cost.
        MagicDarknessScythe.Name.English("Darkness' Tooth");
        MagicDarknessScythe.Name.Portuguese_Brazilian("Dente das Trevas");
        MagicDarknessScythe.Name.Spanish("Diente de oscuridad");
        MagicDarknessScythe.Description.English("A wicked looking scythe with an eerie feel.");
        MagicDarknessScythe.Description.Portuguese_Brazilian("Uma foice de aparência perversa com uma sensação horripilante.");
        MagicDarknessScythe.Description.Spanish("Guadaña de aspecto malvado y tacto espeluznante.");
        // Forge level 3.
        MagicDarknessScythe.Crafting.Add(CraftingTable.Forge, 3);

        MagicDarknessScythe.RequiredItems.Add("Silver", 30);
        // Both custom costs below are prefab-name strings of items created earlier in Awake.
        MagicDarknessScythe.RequiredItems.Add("shard_of_darkness_mw", 5);
        MagicDarknessScythe.RequiredItems.Add("fenrir_blood_mw", 2);

        // Each upgrade needs 15 Silver, 3 shards and 1 Fenrir blood.
        MagicDarknessScythe.RequiredUpgradeItems.Add("Silver", 15);
        MagicDarknessScythe.RequiredUpgradeItems.Add("shard_of_darkness_mw", 3);
        MagicDarknessScythe.RequiredUpgradeItems.Add("fenrir_blood_mw", 1);

        MagicDarknessScythe.CraftAmount = 1;
        MagicDarknessScythe.Snapshot(1.3f);

// Config entry registration

_recipeIsActiveConfig = config("2 - Recipes", "magic_darkness_scythe IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

// Switch key "magic_darkness_scythe IsRecipeEnabled".
MagicDarknessScythe.RecipeIsActive = _recipeIsActiveConfig;
// End MagicDarknessScythe

// Start MagicNormalScythe
    var MagicNormalScythe = new Item("magicweapons", "normal_scythe", "assets");

        // Built only from built-in materials; no drop table feeds it.
        MagicNormalScythe.Name.English("Iron Scythe");
        MagicNormalScythe.Name.Portuguese_Brazilian("Foice de Ferro");
        MagicNormalScythe.Name.Spanish("Guadaña de hierro");
        MagicNormalScythe.Description.English("A normal farming tool made of sturdy iron that has been adapted to be used as a weapon.");
        MagicNormalScythe.Description.Portuguese_Brazilian("Uma ferramenta de cultivo normal feita com ferro robusto, adaptada para ser usada como uma arma.");
        MagicNormalScythe.Description.Spanish("Una herramienta de labranza normal hecha de hierro resistente que ha sido adaptada para ser usada como arma.");
        // Forge level 3.
        MagicNormalScythe.Crafting.Add(CraftingTable.Forge, 3);

        MagicNormalScythe.RequiredItems.Add("Iron", 30);
        MagicNormalScythe.RequiredItems.Add("RoundLog", 5);

        // Upgrades cost about half the craft amounts: 15 of 30 iron, 3 of 5 logs.
        MagicNormalScythe.RequiredUpgradeItems.Add("Iron", 15);
        MagicNormalScythe.RequiredUpgradeItems.Add("RoundLog", 3);

        MagicNormalScythe.CraftAmount = 1;
        MagicNormalScythe.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "normal_scythe IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Switch key "normal_scythe IsRecipeEnabled".
        MagicNormalScythe.RecipeIsActive = _recipeIsActiveConfig;
    // End MagicNormalScythe

    // Start MagicEarthHammer
    var MagicEarthHammer = new Item("magicweapons", "magic_earth_hammer_1H", "assets");

        // Its custom cost is earth_gem_mw from Greydwarf_Elite drops.
        MagicEarthHammer.Name.English("Earthen Hammer");
        MagicEarthHammer.Name.Portuguese_Brazilian("Martelo Terreno");
        MagicEarthHammer.Name.Spanish("Martillo de tierra");
        MagicEarthHammer.Description.English("A solid hammer made of sturdy iron.  Swirling around the head of the weapon are small stones and dust.");
        MagicEarthHammer.Description.Portuguese_Brazilian("Um martelo consistente feito com ferro robusto. Cascalhos e pó turbilhonam ao redor da cabeça da arma.");
        MagicEarthHammer.Description.Spanish("Un martillo sólido hecho de hierro resistente.  Alrededor de la cabeza del arma se arremolinan pequeñas piedras y polvo.");
        // Forge level 3.
        MagicEarthHammer.Crafting.Add(CraftingTable.Forge, 3);

        MagicEarthHammer.RequiredItems.Add("Iron", 30);
        MagicEarthHammer.RequiredItems.Add("earth_gem_mw", 5);

        MagicEarthHammer.RequiredUpgradeItems.Add("Iron", 15);
        // Two earth gems per upgrade, about 2 / 0.2 = 10 Greydwarf_Elite kills on average.
        MagicEarthHammer.RequiredUpgradeItems.Add("earth_gem_mw", 2);

        MagicEarthHammer.CraftAmount = 1;
        MagicEarthHammer.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_earth_hammer_1H IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Switch key "magic_earth_hammer_1H IsRecipeEnabled".
        MagicEarthHammer.RecipeIsActive = _recipeIsActiveConfig;
    // End MagicEarthHammer

    // Start MagicMoonSword
    var MagicMoonSword = new Item("magicweapons", "magic_moon_sword", "assets");

        // Moon gems come only from gd_king, so crafting plus one upgrade needs 20 gems, between
        // ten and twenty kills.
        MagicMoonSword.Name.English("Mani's Touch");
        MagicMoonSword.Name.Portuguese_Brazilian("Toque de Mani");
        MagicMoonSword.Name.Spanish("Toque de Mani");
        MagicMoonSword.Description.English("A sharp blade made of an unidentifiable metal that is cool to the touch and radiates its own light.");
        MagicMoonSword.Description.Portuguese_Brazilian("Uma lâmina afiada feita de um metal desconhecido que é frio ao toque e irradia sua própria luz.");
        MagicMoonSword.Description.Spanish("Una hoja afilada hecha de un metal no identificable que es fría al tacto e irradia su propia luz.");
        // Forge level 3.
        MagicMoonSword.Crafting.Add(CraftingTable.Forge, 3);

        MagicMoonSword.RequiredItems.Add("Iron", 30);
        MagicMoonSword.RequiredItems.Add("moon_gem_mw", 10);

        MagicMoonSword.RequiredUpgradeItems.Add("Iron", 20);
        MagicMoonSword.RequiredUpgradeItems.Add("moon_gem_mw", 10);

        // Craft amount and Snapshot value match the other weapons.
        MagicMoonSword.CraftAmount = 1;
        MagicMoonSword.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_moon_sword IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Switch key "magic_moon_sword IsRecipeEnabled".
        MagicMoonSword.RecipeIsActive = _recipeIsActiveConfig;
    // End MagicMoonSword

    // Start MagicDaggerSurtlingCore
    var MagicDaggerSurtlingCore = new Item("magicweapons", "magic_dagger_01", "assets");

        // Built from built-in materials only.
        MagicDaggerSurtlingCore.Name.English("Surtling Core Blade");
        MagicDaggerSurtlingCore.Name.Portuguese_Brazilian("Lâmina de Minério de Surtling");
        MagicDaggerSurtlingCore.Name.Spanish("Hoja de núcleo Surtling");
        MagicDaggerSurtlingCore.Description.English("A long dagger, made of iron and the cores of a surtling.");
        MagicDaggerSurtlingCore.Description.Portuguese_Brazilian("Uma adaga longa feita de ferro e dos minérios de um surtling.");
        MagicDaggerSurtlingCore.Description.Spanish("Una daga larga, hecha de hierro y los núcleos de un surtling.");

        // Forge level 3.
        MagicDaggerSurtlingCore.Crafting.Add(CraftingTable.Forge, 3);

        MagicDaggerSurtlingCore.RequiredItems.Add("Iron", 15);
        MagicDaggerSurtlingCore.RequiredItems.Add("SurtlingCore", 2);

        // Upgrading costs more iron (20) than crafting (15), with the same 2 surtling cores.
        MagicDaggerSurtlingCore.RequiredUpgradeItems.Add("Iron", 20);
        MagicDaggerSurtlingCore.RequiredUpgradeItems.Add("SurtlingCore", 2);

        MagicDaggerSurtlingCore.CraftAmount = 1;
        MagicDaggerSurtlingCore.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_dagger_01 IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Switch key "magic_dagger_01 IsRecipeEnabled".
        MagicDaggerSurtlingCore.RecipeIsActive = _recipeIsActiveConfig;
    // End MagicDaggerSurtlingCore

    // Start MagicLightningSpear
    var MagicLightningSpear = new Item("magicweapons", "magic_spear_1H_01", "assets");

        // Its thrown form is the separate magic_spear_1H_01_projectile prefab registered near the
        // end of Awake.
        MagicLightningSpear.Name.English("Lightning Charged Spear");
        MagicLightningSpear.Name.Portuguese_Brazilian("Lança Energizada com Relâmpago");
        MagicLightningSpear.Name.Spanish("Lanza cargada de rayos");
        MagicLightningSpear.Description.English("A sturdy spear of core wood and iron that has small arcs of blue lightning traveling over it.");
        MagicLightningSpear.Description.Portuguese_Brazilian("Uma lança consistente de madeira-de-lei e ferro que gera pequenos arcos de relâmpago na ponta.");
        MagicLightningSpear.Description.Spanish("Una robusta lanza de núcleo de madera y hierro que tiene pequeños destellos de relámpagos azules viajando sobre ella.");

        // Forge level 3.
        MagicLightningSpear.Crafting.Add(CraftingTable.Forge, 3);

        MagicLightningSpear.RequiredItems.Add("Iron", 15);
        MagicLightningSpear.RequiredItems.Add("RoundLog", 15);
        MagicLightningSpear.RequiredItems.Add("lightning_gem_mw", 5);

        // The upgrade needs 20 lightning gems, four times the craft cost. At one or two gems per
        // Eikthyr kill, that is ten to twenty kills per upgrade.
        MagicLightningSpear.RequiredUpgradeItems.Add("Iron", 20);
        MagicLightningSpear.RequiredUpgradeItems.Add("RoundLog", 10);
        MagicLightningSpear.RequiredUpgradeItems.Add("lightning_gem_mw", 20);

        MagicLightningSpear.CraftAmount = 1;
        MagicLightningSpear.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_spear_1H_01 IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Switch key "magic_spear_1H_01 IsRecipeEnabled".
        MagicLightningSpear.RecipeIsActive = _recipeIsActiveConfig;
    // End MagicLightningSpear


    // Start NaturesLament
    var NaturesLament = new Item("magicweapons", "magic_green_staff", "assets");

        // Listed poison-related effect prefabs are registered near the end of Awake; the recipe
        // itself uses only built-in materials.
        NaturesLament.Name.English("Nature's Lament");
        NaturesLament.Name.Portuguese_Brazilian("Lamento da Natureza");
        NaturesLament.Name.Spanish("Lamento de la naturaleza");
        NaturesLament.Description.English("A staff made of core wood with a green crystal mounted at its tip.  The crystal emits a noxious cloud that smells of rotting leaves and strangant water.");
        NaturesLament.Description.Portuguese_Brazilian("Um cajado feito de madeira-de-lei com um cristal verde encaixado em sua ponta. O cristal emite uma nuvem nociva que cheira a folhas podres e a água parada.");
        NaturesLament.Description.Spanish("Bastón de madera con un cristal verde en la punta.  El cristal emite una nube nociva que huele a hojas podridas y agua extraña.");

        // Crafted at the MageTable at level 1, unlike the forge weapons above.
        NaturesLament.Crafting.Add(CraftingTable.MageTable, 1);

        NaturesLament.RequiredItems.Add("YggdrasilWood", 20);
        NaturesLament.RequiredItems.Add("Guck", 4);
        NaturesLament.RequiredItems.Add("Eitr", 15);

        // The upgrade cost keeps all three materials of the craft cost.
        NaturesLament.RequiredUpgradeItems.Add("YggdrasilWood", 15);
        NaturesLament.RequiredUpgradeItems.Add("Guck", 2);
        NaturesLament.RequiredUpgradeItems.Add("Eitr", 5);

        NaturesLament.CraftAmount = 1;
        NaturesLament.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_green_staff IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Switch key "magic_green_staff IsRecipeEnabled".
        NaturesLament.RecipeIsActive = _recipeIsActiveConfig; 
    // End NaturesLament


    // Start RansFury  
    var RansFury = new Item("magicweapons", "magic_lightning_wand", "assets");

        // Shares lightning_gem_mw with the spear, so both weapons draw on the same Eikthyr drops.
        RansFury.Name.English("Ran's Fury");
        RansFury.Name.Portuguese_Brazilian("Fúria de Ran");
        RansFury.Name.Spanish("Furia de Ran");
        RansFury.Description.English("A wand made of Yggdrasil's lower branches.  Cluched by the knarl at the top is an orb that is seemingly a storm condensed into shape.  Small bursts of lightning can be seen within, giving credence to its namesake.");
        RansFury.Description.Portuguese_Brazilian("Um cajado feito dos ramos inferiores da Yggdrasil. Preso pelo nó da madeira no topo, há um orbe que aparenta ser uma tempestade condensada em forma. Pequenos relâmpagos podem ser vistos dentro dele, dando credibilidade ao seu homônimo.");
        RansFury.Description.Spanish("Varita hecha de las ramas inferiores de Yggdrasil.  Sujeta por el nudo de la parte superior hay un orbe que parece una tormenta condensada.  Pequeñas ráfagas de relámpagos se pueden ver dentro, dando credibilidad a su homónimo.");

        // MageTable level 1, like the staff.
        RansFury.Crafting.Add(CraftingTable.MageTable, 1);

        RansFury.RequiredItems.Add("YggdrasilWood", 20);
        RansFury.RequiredItems.Add("lightning_gem_mw", 10);
        RansFury.RequiredItems.Add("Eitr", 15);

        // Each upgrade needs 5 more lightning gems: three to five Eikthyr kills.
        RansFury.RequiredUpgradeItems.Add("YggdrasilWood", 15);
        RansFury.RequiredUpgradeItems.Add("lightning_gem_mw", 5);
        RansFury.RequiredUpgradeItems.Add("Eitr", 5);

        RansFury.CraftAmount = 1;
        RansFury.Snapshot(1.3f);

        // Config entry registration

        _recipeIsActiveConfig = config("2 - Recipes", "magic_lightning_wand IsRecipeEnabled", Toggle.On, "Determines if the recipe is enabled for this prefab");

        // Last recipe bound, so this entry is the one left in the shared field once Awake ends.
        RansFury.RecipeIsActive = _recipeIsActiveConfig; 
    // End RansFury                   

//register projectiles in the prefab chain, so that they are hashable.
PrefabManager.RegisterPrefab("magicweapons", "magic_spear_1H_01_projectile", "assets");
// These prefabs are registered without Item wrappers, so they get no names, recipes or config
// toggles. They use the same bundle and folder arguments as the items.
PrefabManager.RegisterPrefab("magicweapons", "wand_lightning_projectile", "assets");
PrefabManager.RegisterPrefab("magicweapons", "fx_lighting_flash", "assets");
PrefabManager.RegisterPrefab("magicweapons", "staff_poisonball_projectile", "assets");
PrefabManager.RegisterPrefab("magicweapons", "fx_poison_staff_explosion1", "assets");
PrefabManager.RegisterPrefab("magicweapons", "vfx_waterhit", "assets");
PrefabManager.RegisterPrefab("magicweapons", "vfx_firehit", "assets");

 // Runs after every item and prefab is registered, and applies all Harmony-annotated classes in
 // this assembly under the plugin's Harmony id.
 _harmony.PatchAll(Assembly.GetExecutingAssembly());
 // The watcher starts last, so config reloads can only happen after every entry above has been
 // bound.
 SetupWatcher();
}
        private void OnDestroy()
{
    // Writes the current values of all bound entries back to the config file. The file change this
    // causes is also seen by the watcher.
    Config.Save();
}

private void SetupWatcher()
{
    // The filter is the exact config file name in the config folder. The watcher is a local, and
    // its handlers are the only link back to this plugin.
    FileSystemWatcher watcher = new(Paths.ConfigPath, ConfigFileName);
    // Changed, Created and Renamed all use one handler. Deletion is not subscribed, and the
    // handler checks that the file exists anyway.
    watcher.Changed += ReadConfigValues;
    watcher.Created += ReadConfigValues;
    watcher.Renamed += ReadConfigValues;
    // Files with the same name in subfolders also raise events. The handler still reloads only the
    // top-level file.
    watcher.IncludeSubdirectories = true;
    // Hands event delivery to BepInEx's synchronizing object so Config.Reload is invoked there
    // instead of on the watcher's own thread.
    watcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
    // Enabled only after the handlers and options are set, so no event can arrive half-configured.
    watcher.EnableRaisingEvents = true;
}
/// <summary>
/// Reloads the whole config from disk when the watched file changes. Bound ConfigEntry objects,
/// including each weapon's recipe switch, then carry the values read from the file.
/// </summary>
private void ReadConfigValues(object sender, FileSystemEventArgs e)
{
    // A rename that moves the file away, or any event after deletion, ends here without reloading.
    if (!File.Exists(ConfigFileFullPath)) return;
    try
    {
        MagicWeaponsLogger.LogDebug("ReadConfigValues called");
        // Parse failures are caught below and only logged, so a malformed file does not throw out
        // of the event handler.
        Config.Reload();
    }
    catch
    {
        MagicWeaponsLogger.LogError($"There was an issue loading your {ConfigFileName}");
        MagicWeaponsLogger.LogError("Please check your config entries for spelling and format!");
    }
}


#region ConfigOptions

        /// <summary>
        /// Binds an entry with a description suffix showing whether it is synced. For example,
        /// "Determines if the recipe is enabled for this prefab" becomes "Determines if the recipe
        /// is enabled for this prefab [Synced with Server]". Acceptable values and tags are carried
        /// over unchanged.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedSetting = true)
        {
            ConfigDescription extendedDescription =
                new(
                    description.Description +
                    (synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
                    description.AcceptableValues, description.Tags);
            // Binding reads any value already in the file; the given default applies only when the
            // key is absent.
            ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

            // Every entry is registered with ConfigSync, even when synchronizedSetting is false.
            // The flag set next decides whether the server's value is pushed to clients.
            SyncedConfigEntry<T> syncedConfigEntry = ConfigSync.AddConfigEntry(configEntry);
            syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

            // Returns the plain BepInEx entry, which is what Items and the lock registration take.
            return configEntry;
        }

        /// <summary>
        /// String overload: wraps the text in a ConfigDescription with no acceptable-value range or
        /// tags, then defers to the main helper.
        /// </summary>
        private ConfigEntry<T> config<T>(string group, string name, T value, string description,
            bool synchronizedSetting = true) =>
            config(group, name, value, new ConfigDescription(description), synchronizedSetting);

        /// <summary>
        /// Shaped for the ConfigurationManager convention, where an instance passed in a
        /// ConfigDescription's tags has its fields read by name. UsedImplicitly marks them because
        /// nothing here reads them directly.
        /// </summary>
        private class ConfigurationManagerAttributes
        {
            [UsedImplicitly] public int? Order;
            [UsedImplicitly] public bool? Browsable;
            [UsedImplicitly] public string? Category;
            [UsedImplicitly] public Action<ConfigEntryBase>? CustomDrawer;
        }

        /// <summary>
        /// Used for on/off settings. BepInEx writes enum values to the config file by member name,
        /// so renaming On or Off would stop existing files from matching.
        /// </summary>
        public enum Toggle
        {
            /// <summary>
            /// Explicit values keep On as 1 and Off as 0 whatever the declaration order.
            /// </summary>
            On = 1,
            Off = 0
        }

        #endregion
  }
}
