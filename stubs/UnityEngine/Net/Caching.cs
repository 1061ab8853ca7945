// Stand-in for UnityEngine.Caching: downloaded bundles kept on disk by bundle name and Hash128.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Caching
	{
		static string BundleDir(string name) { return Path.Combine(Application.persistentDataPath, "UnityCache", name); }
		internal static string PathOf(string name, Hash128 hash) { return Path.Combine(BundleDir(name), hash.ToString(), "__data"); }

		public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
		{
			outCachedVersions.Clear();
			string dir = BundleDir(assetBundleName);
			if (!Directory.Exists(dir)) return;
			foreach (string d in Directory.GetDirectories(dir))
				if (File.Exists(Path.Combine(d, "__data"))) outCachedVersions.Add(Hash128.Parse(Path.GetFileName(d)));
		}

		public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
		{
			string dir = BundleDir(assetBundleName);
			if (!Directory.Exists(dir)) return false;
			foreach (string d in Directory.GetDirectories(dir))
				if (Path.GetFileName(d) != hash.ToString()) Directory.Delete(d, true);
			return true;
		}
	}
}
