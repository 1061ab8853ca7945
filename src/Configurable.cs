/*
 * Spawns one weighted, randomly rotated prefab under this transform when the configurables are
 * respawned.
 */
using UnityEngine;

public class Configurable : ConfigurableObject {

    [System.Serializable]
    public class ConfigEntry
    {
        public GameObject prefab = null;
        public Vector3 minRot = Vector3.zero;
        public Vector3 maxRot = Vector3.zero;

        public float weight = 1;
        /// <summary>
        /// Both helpers pick an entry through Utils.RoulletteSelection keyed by weight and return
        /// null if nothing is selected.
        /// </summary>
        public static GameObject ChooseConfig(ConfigEntry[] configs)
        {
            ConfigEntry entry = Utils.RoulletteSelection(configs, (e) => { return e.weight; });
            if (entry == null) return null;
            return entry.prefab;
        }

        public static ConfigEntry ChooseConfigEntry(ConfigEntry[] configs)
        {
            ConfigEntry entry = Utils.RoulletteSelection(configs, (e) => { return e.weight; });
            if (entry == null) return null;
            return entry;
        }
    }

    public ConfigEntry[] entries;
    public bool ignoreOnMobile = false;

    /// <summary>
    /// One-shot gate: once cleared by a configuration, only ResetListen opens it again, so repeated
    /// respawn messages can't stack spawns.
    /// </summary>
    public bool respondToMessage = true;
    protected override void ResetListen()
    {
        respondToMessage = true;
    }

    public override void CreateNewConfiguration()
    {
        // Objects flagged for mobile never spawn anything here, not even a cleanup.
        if (ignoreOnMobile) return;

        if (!respondToMessage)
        {
            return;
        }
        respondToMessage = false;
        // Previously spawned objects are handed off for removal before the new pick, so only one
        // configuration is live at a time.
        CleanConfiguration();
        
        ConfigEntry entry = ConfigEntry.ChooseConfigEntry(entries);
        if (entry == null) return;
        // Each axis is drawn independently between its min and max. For example, minRot (0,0,0)
        // and maxRot (0,360,0) gives a random yaw with no tilt.
        Vector3 rotation = new Vector3(Random.Range(entry.minRot.x, entry.maxRot.x), 
            Random.Range(entry.minRot.y, entry.maxRot.y), 
            Random.Range(entry.minRot.z, entry.maxRot.z));
        Quaternion q = Quaternion.Euler(rotation);
        // Queued through the gradual creator at zero local offset and unit scale rather than
        // created at once.
        SpawnPrefabAt(entry.prefab, transform, Vector3.zero, q, Vector3.one);
    }


}
