// Stand-in for UnityEngine.AssetBundle: a text list of asset names, each the object the host registered or a blank placeholder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		readonly HashSet<string> m_Names;
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal AssetBundle(string bundleName, string assetList)
		{
			name = bundleName;
			m_Names = new HashSet<string>(assetList.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>Host side: the object LoadAsset returns for this bundle and asset name (any case).</summary>
		public static void RegisterAsset(string bundleName, string assetName, Object asset) { s_Registered[bundleName + "/" + assetName] = asset; }
		public static void ClearRegisteredAssets() { s_Registered.Clear(); }

		public T LoadAsset<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
		/// <summary>
		/// The request is already done when it is returned, while Unity's request may finish on a
		/// later frame.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(Load(name, typeof(T))); }
		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
		{
			T asset = LoadAsset<T>(name);
			return asset == null ? new T[0] : new[] { asset };
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object o in m_Loaded.Values) DestroyImmediate(o);
			m_Loaded.Clear();
		}

		Object Load(string assetName, Type type)
		{
			string listed;
			if (!m_Names.TryGetValue(assetName, out listed)) return null;
			Object o;
			if (m_Loaded.TryGetValue(listed, out o) && o != null && type.IsInstanceOfType(o)) return o;
			if (!s_Registered.TryGetValue(name + "/" + listed, out o) || o == null || !type.IsInstanceOfType(o))
			{
				// A listed asset that is not registered loads as a new blank object of the
				// requested type, where Unity would read the bundle's data.
				o = type == typeof(GameObject) ? Engine.Prefab(listed) : (Object)Activator.CreateInstance(type, true);
				o.name = listed;
			}
			return m_Loaded[listed] = o;
		}
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset) { this.asset = asset; m_Done = true; }
		public Object asset { get; private set; }
	}
}
