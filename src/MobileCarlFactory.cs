using System;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

public class MobileCarlFactory : CarlFactory
{
	private class EquippedItem
	{
		public EquippedItem(InventoryStorage.InventoryItem item)
		{
			AssetName = item.prefabName;
			MaterialName = item.materialName;
			MountPointName = item.prefabMountPoint;
		}

		public string AssetName { get; private set; }

		public string MaterialName { get; private set; }

		public string MountPointName { get; private set; }

		/// <summary>
		/// If this object is mounted to a particular point, then we will attach this item during
		/// the skeletal transformation; if not, it just gets added as a child to the main Carl.
		/// </summary>
		/// <value><c>true</c> if is mounted; otherwise, <c>false</c>.</value>
		public bool IsMounted { get { return !string.IsNullOrEmpty(MountPointName); } }
	}

	/// <summary>
	/// Cap on queued asset names. UnloadOldAssets unloads from the front of the queue until the
	/// count is at or below this.
	/// </summary>
	private const int MAX_LOADED = 20;

	public GameObject ragdollCarlPrefab;
	public GameObject celebrationCarlPrefab;
	public GameObject poseCarlPrefab;

	private AssetBundle _carlBundle = null;
	private Dictionary<string, GameObject> _loadedAssets = new Dictionary<string, GameObject>();
	private LinkedList<string> _loadedQueue = new LinkedList<string> ();

	private void Start()
	{
		//This just means we are running low on memory overall
		Application.lowMemory += OnLowMemory;
	}

	private void OnDestroy()
	{
		Application.lowMemory -= OnLowMemory;
	}

	private void OnLowMemory()
	{
		//This might clear all resources, not just things we have shown
		Resources.UnloadUnusedAssets();
		//get rid of our bookkeeping in case someone tries to load something.
		_loadedAssets.Clear ();
		_loadedQueue.Clear ();
	}

	/// <summary>
	/// Loads an asset and does bookkeeping to ensure we do not run out of memory.
	/// </summary>
	/// <returns>The asset.</returns>
	/// <param name="name">Name.</param>
	private GameObject LoadAsset(string name)
	{
		GameObject obj;
		//Check if we have a loaded asset before first..if we don't then 
		if (_loadedAssets.TryGetValue (name, out obj)) {
			//probably not the most efficient way to do this, but whatever (this isn't like.. run 60 times a second)
			var node = _loadedQueue.Find (name);
			if (node != null) {
				_loadedQueue.Remove (node);
				_loadedQueue.AddLast (node);
			}
			return obj;
		}
		//otherwise, do a normal load
		var loadedAssets = _carlBundle.LoadAssetWithSubAssets<GameObject> (name);
		// Only the first loaded object is cached. A failed load is not stored, so a later call
		// tries the bundle again.
		if (loadedAssets.Length > 0 && loadedAssets [0] != null) {
			obj = loadedAssets [0];
			//register loaded item.
			_loadedAssets.Add (name, obj);
			_loadedQueue.AddLast (name);
		} else {
			Debug.LogWarning("Unable to load asset: " + name);
			obj = null;
		}
		return obj;
	}

	/// <summary>
	/// Does a very rudimentary memory/resource management scheme to ensure that we don't use all available memory.
	/// </summary>
	private void UnloadOldAssets()
	{
		//shitty memory management
		//anywhere we load stuff, we'll want to say something like AssetLoaded(assetName)
		//and this will dispose of stuff we don't need.
		while (_loadedQueue.Count > MAX_LOADED) {
			GameObject asset;
			var kill = _loadedQueue.First.Value;

			if (_loadedAssets.TryGetValue (kill, out asset)) {
				Resources.UnloadAsset (asset);
				_loadedAssets.Remove (kill);
			}
			_loadedQueue.RemoveFirst ();
		}
	}

	/// <summary>
	/// Unloads an asset.  Rather passive.
	/// </summary>
	/// <param name="name">Name.</param>
	private void UnloadAsset(string name)
	{
		GameObject asset;
		if(_loadedAssets.TryGetValue(name, out asset))
		{
			Resources.UnloadAsset (asset);
			_loadedAssets.Remove (name);
			_loadedQueue.Remove (name);
		}
	}

	private bool CheckBundle()
	{
		// The bundle is fetched once and kept. While the lookup returns null it is retried on each
		// call.
		if (_carlBundle == null)
			_carlBundle = AssetBundleLoader.Instance.GetAssetBundle("carl");
		//if this fails, we will likely be in a world of hurt
		return _carlBundle != null;
	}

	public override GameObject CreateACarl(CarlType type, Vector3 position, Quaternion rotation, List<string> overrideIDs = null)
	{
		if (!CheckBundle())
		{
			throw new InvalidOperationException("Unable to find appropriate AssetBundle.");
		}
		GameObject prefabClone;
		switch (type)
		{
			case CarlType.RagDoll:
				prefabClone = Instantiate(ragdollCarlPrefab, position, rotation);
				break;
            case CarlType.Celebration:
                prefabClone = Instantiate(celebrationCarlPrefab, position, rotation);
	            break;
            case CarlType.Posing:
	            prefabClone = Instantiate(poseCarlPrefab, position, rotation);
	            break;
			default:
				// Any CarlType without a prefab case throws here.
				throw new InvalidEnumArgumentException("type", (int)type, type.GetType());
		}
		// The base prefab gets its shaders reassigned before any items are added. Each item object
		// is handled below.
		ReApplyShaders (prefabClone);
		//walk down our inventory path and figure out what all we should be building
		var inventory = MobileGame.Instance.playerInventory;
		var equippedItems =  inventory.GetCopyOfEquippedItems ();
		//add in our override IDs
		if (overrideIDs != null) {
			foreach(var id in overrideIDs) {
				// Override ids are equipped onto this set in list order before the item list is
				// read.
				equippedItems.EquipItem (id);
			}
		}
		var allItems = equippedItems.GetAllEquippedItems ();
		//assume that every prefab item exists on a Carl named 'Root'
		var root = prefabClone.transform.Find ("Root");
		//lets go through the EquippedItems, walking down their tree to do the right thing.
		for (var j = 0; j < allItems.Length; j++) {
			var it = allItems [j];
			// Each equipped id starts a chain followed through nextID until it is empty. A chain
			// whose ids loop back to an earlier one never ends.
			while (!string.IsNullOrEmpty (it)) {
				var item = InventoryStorage.Instance.GetItem (it);
				if (item == null) {
					Debug.LogWarning ("Attempting to attach null item to character.");
					// This break drops the rest of this chain, not only this item. The next
					// equipped id is still processed.
					break;
				}
				//Handle loading all the stuff if we don't already have it
				if (!string.IsNullOrEmpty (item.prefabName)) {
					LoadAsset (item.prefabName);
					if (!_loadedAssets.ContainsKey (item.prefabName)) {
						//log warning (important, at least)
						Debug.LogWarning ("Unable to find loaded assets: " + item.prefabName);
						//if it's not loaded, we can't do anything.
						break;
					}
				}
				if (!string.IsNullOrEmpty (item.materialName)) {
					LoadAsset (item.materialName);
					if (!_loadedAssets.ContainsKey (item.materialName)) {
						Debug.LogWarning ("Unable to find loaded material: " + item.materialName);
						break;
					}
				}
				//Here be where the magic happens.  
				var objList = new List<GameObject>();
				//integrate into the mesh (we don't want doubled skeletons getting animated)
				if (string.IsNullOrEmpty (item.prefabMountPoint)) {
					Debug.Log ("Stitched mesh to Carl: " + item.prefabName);
					var renderers = _loadedAssets [item.prefabName].GetComponentsInChildren<SkinnedMeshRenderer> ();
					foreach (var rend in renderers) {
						objList.Add (Utils.StitchSkinnedMeshes (root, rend));
					}
				} else { //attach to a mount point (leave skeleton attached)
					Debug.Log ("Attached object to Carl: " + item.prefabName);
					var mount = prefabClone.transform.Find (item.prefabMountPoint);
					objList.Add (Instantiate (_loadedAssets [item.prefabName], mount, false));
				}
				//now for the boring stuff that we need to do both above examples

				foreach (var obj in objList) {
					//item should be within same layer
					obj.layer = prefabClone.layer;
					//set the right material
					//putting it here because, like, maybe you don't want a material for a prop
					if (_loadedAssets.ContainsKey (item.materialName)) {
						var myRend = obj.GetComponent<Renderer> ();
						var myMaterial = _loadedAssets [item.materialName].GetComponent<Renderer> ().sharedMaterial;
						myRend.sharedMaterial = myMaterial;
					}
					//IMPORTANT: make sure shaders ARE NOT swapped
					ReApplyShaders (obj);
				}
				it = item.nextID;
			}
			
		}
		//do some memory management in here (the size is basically totally variable, and then sometimes
		//we will just load a massive clothing set and need to flush all our memory)
		UnloadOldAssets ();

		return prefabClone;
	}

	/// <summary>
	/// When AssetBundles are immuted, shaders are swapped so they don't render right.
	/// This looks up each material's shader by name and assigns it again.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void ReApplyShaders(GameObject obj)
	{
		var rends = obj.GetComponentsInChildren<Renderer> ();
		//mesh collections inside our meshes
		foreach (var rend in rends) {
			var mats = rend.sharedMaterials;
			//get a list of all the shader names
			var names = new string[mats.Length];
			for (var i = 0; i < mats.Length; i++) {
				if (mats[i] == null)
					continue;
				names [i] = mats[i].shader.name;
			}
			//set each material to have that shader again...I know, right?
			for (var i = 0; i < mats.Length; i++) {
				if (mats[i] == null)
					continue;
				mats [i].shader = Shader.Find (names[i]);
			}
		}
	}
}
