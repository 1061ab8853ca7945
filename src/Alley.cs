/*
 * Fills the gap between two buildings. It picks one ground prefab, works out how many bottom
 * floors that ground covers, then fills the remaining window spots on both facing walls with
 * randomly chosen floor pieces. Each round picks a random free spot and marks which floor configs
 * fit there. Utils.RoulletteSelection then chooses among them through GetConfigEntryWeight, and
 * the covered spots are marked used with the piece's filter bits. This repeats until no free spot
 * is left.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Alley : MonoBehaviour
{
	[System.Serializable]
	public class AlleyConfigEntry
	{
		/// <summary>
		/// Each bit is a category; a spot keeps the bits of the piece placed on it, and a piece is
		/// refused when its bits overlap those of the cell just above or below its span.
		/// </summary>
		[System.Flags]
		public enum AlleyConfigType
		{
			Type_0 = (1 << 0), // 1
			Type_1 = (1 << 1), // 2
			Type_2 = (1 << 2), // 4
			Type_3 = (1 << 3), // 8
			Type_4 = (1 << 4), // 16
			Type_5 = (1 << 5), // 32
			Type_6 = (1 << 6), // 64
			Type_7 = (1 << 7), // 128
			Type_8 = (1 << 8), // 256
			Type_9 = (1 << 9), // 512
			Type_10 = (1 << 10), // 1024
			Type_11 = (1 << 11), // 2048
			Type_12 = (1 << 12), // 4096
			Type_13 = (1 << 13), // 8192
			Type_14 = (1 << 14), // 16384
			Type_15 = (1 << 15), // 32768
			Type_16 = (1 << 16), // 65536
			Type_17 = (1 << 17), // 131072
			Type_18 = (1 << 18), // 262144
			Type_19 = (1 << 19), // 524288
			Type_20 = (1 << 20), // 1048576
			Type_21 = (1 << 21), // 2097152
			Type_22 = (1 << 22), // 4194304
			Type_23 = (1 << 23), // 8388608
			Type_24 = (1 << 24), // 16777216
			Type_25 = (1 << 25), // 33554432
			Type_26 = (1 << 26), // 67108864
			Type_27 = (1 << 27), // 134217728
			Type_28 = (1 << 28), // 268435456
			Type_29 = (1 << 29), // 536870912
			Type_30 = (1 << 30), // 1073741824
			Type_31 = (1 << 31) // -2147483648
		}

		public string displayName;
		public GameObject prefab;
		public float weight = 1.0f;
		[Range(1,2)]
		public int tileWidth = 1;
		[Range(1,20)]
		public int tileHeight = 1;
		public int minHeight;
		/// <summary>
		/// FillAlley rewrites this for every config before each selection, and GetConfigEntryWeight
		/// turns false into weight 0.
		/// </summary>
		public bool isValid;
		[SerializeField]
		public AlleyConfigType filterType;
		/// <summary>
		/// -1 is left, 1 is right, 0 is middle and any other value restrict's the column used
		/// </summary>
		[Range(-1, 1)]
		public int columnRestrict = -1;
	}

	/// <summary>
	/// One cell of the alley grid: the transform a piece is parented to (null once used or out of
	/// reach) and the filter bits of whatever covers it.
	/// </summary>
	private struct Spot
	{
		public Transform tf;
		public AlleyConfigEntry.AlleyConfigType filter;
	}
	
	[FormerlySerializedAs("floorMeshes")]
	public Configurable.ConfigEntry[] groundPrefabs;
	
	public AlleyConfigEntry[] floorConfigs;
	
	static Utils.GetWeight<Configurable.ConfigEntry> dh;
	
	/// <summary>
	/// Configs not marked valid for the current spot get weight 0, so only fitting configs can be
	/// chosen.
	/// </summary>
	private float GetConfigEntryWeight(AlleyConfigEntry entry)
	{
		if ( !entry.isValid )
		{
			return 0.0f;
		}
		
		return entry.weight;
	}
	
	public void FillAlley(Transform leftBuildingTf, Transform rightBuildingTf)
	{
		GameObject instance;
		int craterHeight = 0;
		// Each ground entry is weighted by its own weight; a null result or an entry without a
		// prefab leaves craterHeight at 0.
		Configurable.ConfigEntry groundEntry = Utils.RoulletteSelection(groundPrefabs, e => e.weight);
		GameObject ground = groundEntry == null ? null : groundEntry.prefab;
		if (ground != null)
		{
			instance = Instantiate(ground, transform);
			ConfigurableObject[] configurables = instance.GetComponentsInChildren<ConfigurableObject>();
			foreach (ConfigurableObject configurable in configurables)
			{
				configurable.CreateNewConfiguration();
			}
			AlleyGround alleyGround = instance.GetComponent<AlleyGround>();
			if (alleyGround != null)
			{
				craterHeight = alleyGround.height;
			}
			Bounds bounds = new Bounds(transform.position, Vector3.zero);
			Collider[] colliders = instance.GetComponentsInChildren<Collider>();
			foreach (Collider col in colliders)
			{
				bounds.Encapsulate(col.bounds);
			}
			float height = bounds.max.y - instance.transform.position.y;
			// Each floor counts as 2.27 units: a ground reaching 5.0 above its origin gives
			// ceil(2.2) = 3, so floors 0 to 2 stay empty. The larger of this and
			// AlleyGround.height wins.
			int alt = Mathf.CeilToInt(height / 2.27f);
			if (alt > craterHeight)
			{
				craterHeight = alt;
			}
		}
		
		Building leftBuilding = leftBuildingTf.GetComponentInChildren<Building>();
		Building rightBuilding = rightBuildingTf.GetComponentInChildren<Building>();
		
		int leftWindowCount = leftBuilding.rightFloorPos.Length;
		int rightWindowCount = rightBuilding.leftFloorPos.Length;
		
		int maxWindowCount = Mathf.Max(leftWindowCount, rightWindowCount);
		
		// Column 0 holds the left building's right-side spots and column 1 the right building's
		// left-side spots; the shorter side is padded with nulls, as are floors below
		// craterHeight.
		Spot[,] floors = new Spot [2,maxWindowCount];
		int validFloors = 0;
		
		for (int column = 0; column < 2; ++column)
		{
			for (int i = 0; i < maxWindowCount; ++i)
			{
				Transform[] tempArray = (column == 0) ? leftBuilding.rightFloorPos : rightBuilding.leftFloorPos;
				Transform spot = null;
				if (i < tempArray.Length && i >= craterHeight)
				{
					spot = tempArray[i];
				}
				floors[column,i].tf = spot;
				floors[column,i].filter = 0;
				if (spot != null)
				{
					++validFloors;
				}
			}
		}
		
		// validFloors counts the non-null cells, and each round clears at least one of them, so
		// the loop ends.
		while ( validFloors > 0 )
		{
			int column = -1;
			int floor = -1;
			float count = 0;
			for (int i = 0; i < 2; ++i)
			{
				for (int j = 0; j < maxWindowCount; ++j)
				{
					if (floors[i,j].tf == null)
					{
						continue;
					} 
					
					// Keeps each free cell with chance 1/(count+1), so every free cell is equally
					// likely. The first free cell is always taken because Range(0,1) >= 0, so
					// column and floor are set whenever validFloors > 0.
					if ( Random.Range(0.0f, count + 1.0f) >= count )
					{
						column = i;
						floor = j;
					}
					count++;
				}
			}

			for (int i = 0; i < floorConfigs.Length; ++i)
			{
				bool isValid = true;
				// Only a positive columnRestrict limits the column: with 1 the config fits only
				// column 1, while -1 and 0 pass this check in either column.
				if (floorConfigs[i].columnRestrict > 0 && floorConfigs[i].columnRestrict != column)
				{
					isValid = false;
				}

				// A config may sit on its minHeight or above it.
				if (isValid && floor < floorConfigs[i].minHeight)
				{
					isValid = false;
				}

				// A config spans tileHeight floors upward from the picked one, and each of those
				// cells must exist and be free; for width 2 the other column's cells must be free
				// too. Example: tileHeight 3 at floor 4 needs floors 4, 5 and 6.
				for (int j = 0; j < floorConfigs[i].tileHeight && isValid; ++j)
				{
					// Check if index is out of bounds
					// Can't do fromEnd, because then we'd off the top of the alley
					// Not necessarily if we get craters like in Alley 1
					if (floor + j >= maxWindowCount)
					{
						isValid = false;
					}
					else if (floors[column, floor + j].tf == null)
					{
						isValid = false;
					}
					else if (floorConfigs[i].tileWidth == 2 && floors[1 - column, floor + j].tf == null)
					{
						isValid = false;
					}
				}

				// The cells directly above and below the span must not share filter bits with the
				// config. Spots cleared without a piece have filter 0 and never block.
				int floorAbove = floor + floorConfigs[i].tileHeight;
				int floorBelow = floor - 1;
				if ( isValid && floorAbove < maxWindowCount && (floors[column, floorAbove].filter & floorConfigs[i].filterType) != 0)
				{
					isValid = false;
				}
				if (isValid && floorBelow >= 0 && (floors[column, floorBelow].filter & floorConfigs[i].filterType) != 0)
				{
					isValid = false;
				}

				// A two-wide piece also touches the other column, so its neighbours above and
				// below get the same filter check.
				if ( isValid && floorConfigs[i].tileWidth == 2 )
				{
					int other = 1 - column;
					if (floorAbove < maxWindowCount && (floors[other, floorAbove].filter & floorConfigs[i].filterType) != 0)
					{
						isValid = false;
					}

					if (isValid && floorBelow >= 0 && (floors[other, floorBelow].filter & floorConfigs[i].filterType) != 0)
					{
						isValid = false;
					}
				}

				floorConfigs[i].isValid = isValid;
			}

			AlleyConfigEntry entry = Utils.RoulletteSelection(floorConfigs, GetConfigEntryWeight);
			if (entry != null && entry.prefab != null)
			{
				// Parented to the spot with an identity local transform, so the piece sits exactly
				// at the window position.
				instance = Instantiate(entry.prefab, floors[column, floor].tf);
				instance.transform.localPosition = Vector3.zero;
				instance.transform.localRotation = Quaternion.identity;
				instance.transform.localScale = Vector3.one;
				ConfigurableObject[] configurables = instance.GetComponentsInChildren<ConfigurableObject>();
				foreach (ConfigurableObject configurable in configurables)
				{
					configurable.CreateNewConfiguration();
				}
				// Every covered cell was checked free above, so clearing it keeps validFloors
				// equal to the number of free cells.
				for (int i = 0; i < entry.tileHeight; ++i)
				{
					floors[column, floor + i].tf = null;
					floors[column, floor + i].filter = entry.filterType;
					--validFloors;
					if (entry.tileWidth == 2)
					{
						floors[1 - column, floor + i].tf = null;
						floors[1 - column, floor + i].filter = entry.filterType;
						--validFloors;
					}
				}
			}
			else
			{
				// Nothing fits here, or the chosen entry has no prefab: the spot is dropped with
				// filter 0, so it cannot block its neighbours.
				floors[column, floor].tf = null;
				floors[column, floor].filter = 0;
				--validFloors;
			}
		}
	}
}
