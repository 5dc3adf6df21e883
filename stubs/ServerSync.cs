// Stand-in for the ServerSync library, which is not served by any registry. Syncing with a game server is not
// rebuilt: a ConfigSync keeps the locking entry and the synced entries that it is handed.
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync
{
  public class ConfigSync(string name)
  {
    public readonly string Name = name;
    public string? DisplayName;
    public string? CurrentVersion;
    public string? MinimumRequiredVersion;
    public readonly List<object> SyncedConfigEntries = [];

    public ConfigEntryBase? LockingConfigEntry { get; private set; }

    public void AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig) => LockingConfigEntry = lockingConfig;

    public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
    {
      SyncedConfigEntry<T> syncedEntry = new(configEntry);
      SyncedConfigEntries.Add(syncedEntry);
      return syncedEntry;
    }
  }

  public class SyncedConfigEntry<T>(ConfigEntry<T> sourceConfig)
  {
    public readonly ConfigEntry<T> SourceConfig = sourceConfig;
    public bool SynchronizedConfig = true;
  }
}
