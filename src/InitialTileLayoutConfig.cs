/*
 * Builds a starting tile layout. For each building slot it chooses a prefab from that slot's
 * config entries and spawns it at the slot's base transform. For each alley slot it takes a prefab
 * from a grab bag, spawns it, and has its Alley component fill between the slot's left and right
 * side transforms.
 */
using UnityEngine;

public class InitialTileLayoutConfig: ConfigurableObject
{
	[System.Serializable]
	public class BuildingConfig
	{
		public Configurable.ConfigEntry[] entries;
		public Transform baseTf;
	}

	[System.Serializable]
	public class AlleyConfig
	{
		public Transform baseTf;
		public Transform leftSideTf;
		public Transform rightSideTf;
	}

	public BuildingConfig[] buildingConfigs;
	public AlleyConfig[] alleyConfigs;

	public PrefabGrabBag alleyGrabBag;

	public override void CreateNewConfiguration()
	{
		for (int i = 0; i < buildingConfigs.Length; i++)
		{
			GameObject buildingPrefab = Configurable.ConfigEntry.ChooseConfig(buildingConfigs[i].entries);
			ImmediateSpawnPrefabAt(buildingPrefab, buildingConfigs[i].baseTf, false);
		}

		for (int i = 0; i < alleyConfigs.Length; i++)
		{
			GameObject alley = alleyGrabBag.GrabPrefab();
			GameObject newAlley = ImmediateSpawnPrefabAt(alley, alleyConfigs[i].baseTf, false);

			// When the spawn returns null, that alley slot is skipped and nothing is filled.
			if (newAlley == null)
				continue;

			Alley alleyBehaviour = newAlley.GetComponent<Alley>();

			// A spawned alley without an Alley component logs an error, and that slot stays
			// unfilled.
			if (alleyBehaviour == null)
				Debug.LogError("Attempting to spawn an alley without an Alley behaviour!");
			else
				alleyBehaviour.FillAlley(alleyConfigs[i].leftSideTf, alleyConfigs[i].rightSideTf);
		}
	}
}
