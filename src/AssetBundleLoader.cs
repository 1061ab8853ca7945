using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// Manages all aspects of downloading and loading from remote Asset Bundles.
/// We use Unity's "Hash128" system which ensures there are no collisions
/// between versions (which can happen if you just used a multi-byte string for all versions).
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
    /// <summary>
    /// Single loader; a second enabled instance removes its own component.
    /// </summary>
    private static AssetBundleLoader _instance = null;

    public static AssetBundleLoader Instance
    {
        get { return _instance; }
    }

    void OnEnable()
    {
        if(_instance != null && _instance != this)
        {
            Debug.LogWarning("Attempting to create a second AssetBundleLoader, destroying new one.");
            Destroy(this);
            return;
        }
        _instance = this;
    }

    /// <summary>
    /// Cleared so a later loader can register itself.
    /// </summary>
    private void OnDisable()
    {
        if(_instance == this)
        {
            _instance = null;
        }
    }

    // authoritative base server URL
    public string baseURL;

    // the bundles we will be trying to load from the content server
    public string[] bundleNames;
    string _url;
    string _platformDir;

    [System.Serializable]
    public class ErrorHandler : UnityEvent<string, bool> { }
    /// <summary>
    /// Not serializable, so it is created below and listeners are added from code; arguments are
    /// total bytes and _isDownloadNecessary.
    /// </summary>
    public class DownloadRequiredHandler : UnityEvent<ulong, bool> { }

    // upon error, what function to call
    public ErrorHandler errorHandler;
    // upon successful loading of all asset bundles, what function to call
    public UnityEvent finishedHandler;
    // even after we loaded the asset bundles, there's additional sprite loading that must be done
    public UnityEvent doneLoadingHandler;
    // the size of the files that will be downloaded, if the user does not already have them
    public DownloadRequiredHandler requiresDownloadHandler = new DownloadRequiredHandler();

    // asset bundles that are already loaded/downloaded
    Dictionary<string, AssetBundle> _loadedBundles;

    // this is fetched from the asset bundle manifests that are on the Content Server
    [System.Serializable]
    struct FileVersionInfo
    {
        public string fileName; // name of the asset bundle
        public Hash128 hash; // 128 bit hash for version differentiation
        public uint crc; // checksum read from the manifest
    }

    /// <summary>
    /// PlayerPrefs key for the first-time flag; changing it loses the stored value.
    /// </summary>
    private const string ALREADY_LOADED_ID = "4XxeLTRDbwXngJSLNa762uNOLSNl57Zy";
    
    // Inspector Settings for splitting testing and release asset bundle directories

    [Header("Ignore this, unless your engineering. Settings for splitting testing and release directories.")]
    // "release" URL should only be used for shipping to the App Stores, "test" contains bundles for testing
    public bool useTestingBundles;
    /// <summary>
    /// Folder name under test/ or release/ on the server.
    /// </summary>
    public string version;
    public string devVersion;

    // calculated file infos
    HashSet<string> _filesToDownload;
    bool _isDownloadNecessary;
    List<FileVersionInfo> _fileVersionInfos;

    /// <summary>
    /// -1 means PlayerPrefs not read yet; afterwards 1 is true and 0, also the default, false.
    /// </summary>
    int _firstTimeLoading = -1;
    public bool FirstTimeLoading
    {
        get 
        {
            if(_firstTimeLoading == -1)
            {
                _firstTimeLoading = PlayerPrefs.GetInt(ALREADY_LOADED_ID, 0);
            }

            return _firstTimeLoading == 1;
        }
        private set 
        {
            _firstTimeLoading = value ? 1 : 0;
            PlayerPrefs.SetInt(ALREADY_LOADED_ID, _firstTimeLoading);
        }
    }

    // the data that is filled when loading
    public struct LoadingInfo
    {
        public string fileName;
        public float progress;
    }

    public int NumBundles
    {
        get 
        {
            // Valid only after Load has started, which creates the dictionary.
            return _loadedBundles.Count;
        }
    }

    bool _ranLoad = false;
    ///////////////////////////////////////////////////////////////

    // What to call when loading.
    public void StartLoad()
    {
        // Example: baseURL "cdn" and version "3" with testing off give
        // "cdn/release/3/AssetBundles/"; bundle files then sit under "Android/".
        _url = baseURL;

        if(!_url.EndsWith ("/"))
        {
            _url += "/";
        }

        if(useTestingBundles)
        {
            _url = _url + "test/" + version + "/";
        }
        else
        {
            _url = _url + "release/" + version + "/";
        }

        _url += "AssetBundles/";
                
        _platformDir = "Android/";

        StartCoroutine (Load ());
    }
    
    void AddAssetBundle(string id, AssetBundle bundle)
    {
        // A bundle already stored under this id is first unloaded with Unload(true), which also
        // destroys objects loaded from it.
        RemoveAssetBundle (id);
        _loadedBundles.Add (id, bundle);
    }

    void RemoveAssetBundle(string id)
    {
        if(_loadedBundles.ContainsKey (id))
        {
            _loadedBundles [id].Unload (true);
            _loadedBundles.Remove (id);
        }
    }

	/// <summary>
	/// Call only after Load has filled _filesToDownload and _fileVersionInfos, typically from the
	/// requiresDownloadHandler listener.
	/// </summary>
	public void LoadFromServer()
	{
		StartCoroutine (LoadServerBundleFiles ());
	}

    // Based on the _filesToDownload available even since the intialization of the app, this routine downloads
    // those asset bundles from the content server.
    IEnumerator LoadServerBundleFiles()
    {
        Debug.Log ("Starting asset bundle loading.");

        foreach(string filename in _filesToDownload)
        {
            int fvIdx = -1;

            for(int i = 0; i < _fileVersionInfos.Count && fvIdx < 0; ++i)
            {
                if(filename == _fileVersionInfos[i].fileName)
                {
                    fvIdx = i;
                }
            }

            if(fvIdx < 0)
            {
                // Any failure stops the whole batch; bundles added earlier stay loaded and
                // finishedHandler is not called.
                errorHandler.Invoke("Unable to find matching file version info.", _isDownloadNecessary);
                yield break;
            }

            string uri = _url + _platformDir + _fileVersionInfos[fvIdx].fileName;

            _currLoadingInfo.fileName = _fileVersionInfos[fvIdx].fileName;
            _currLoadingInfo.progress = 0;

            // The old copy is unloaded first because Unity cannot load two bundles with the same
            // name at once.
            RemoveAssetBundle (_fileVersionInfos [fvIdx].fileName);

            // With a hash, Unity serves the cached copy when that version is stored and downloads
            // and caches it otherwise; crc 0 skips the CRC check.
            using(UnityWebRequest request = UnityWebRequest.GetAssetBundle (uri, _fileVersionInfos [fvIdx].hash, 0))
            {
                Debug.Log("Processing asset bundle: " + _fileVersionInfos[fvIdx].fileName);

                UnityWebRequestAsyncOperation op = request.SendWebRequest ();

                while(!op.isDone)
                {
                    _currLoadingInfo.progress = op.progress;
                    yield return null;
                }

                if(request.isNetworkError || request.isHttpError)
                {
                    errorHandler.Invoke (request.error, _isDownloadNecessary);
                    yield break;
                }

                Debug.Log("Loaded asset bundle: " + _currLoadingInfo.fileName);
                AddAssetBundle (_fileVersionInfos [fvIdx].fileName, DownloadHandlerAssetBundle.GetContent (request));

                // Leaves only this hash in the cache, so the next Load's hashes[0] is this
                // version.
                Caching.ClearOtherCachedVersions(_fileVersionInfos[fvIdx].fileName, _fileVersionInfos[fvIdx].hash);

            }// done with file processing
        }

        finishedHandler.Invoke ();
    }

	private LoadingInfo _currLoadingInfo;
	/// <summary>
	/// Returns a copy; poll it each frame for progress.
	/// </summary>
	public LoadingInfo GetLoadAmt()
	{
		return _currLoadingInfo;
	}

	IEnumerator Load()
	{
        // Every run starts from empty state.
        _loadedBundles = new Dictionary<string, AssetBundle>();
        _fileVersionInfos = new List<FileVersionInfo>();
        _isDownloadNecessary = false;
        _filesToDownload = new HashSet<string>();

        // Ensure all files are downloaded and cached.
        // Also ensure all files are versioned properly into our file version information.
        for(int i = 0; i < bundleNames.Length; i++)
        {
            _currLoadingInfo.fileName = bundleNames[i];
            _currLoadingInfo.progress = 0;

            List<Hash128> hashes = new List<Hash128>();

            // Cached versions are listed by bundle name alone.
            Caching.GetCachedVersions(bundleNames[i], hashes);

            if(hashes.Count <= 0)
            {
                _filesToDownload.Add(bundleNames[i]);
                // _isDownloadNecessary means some bundle has no local copy at all; an outdated
                // copy found later does not set it.
                _isDownloadNecessary = true;
                continue;
            }

            // This means we have a cached version of the file.
            // It's not guaranteed to be the latest though!

            using(UnityWebRequest www = UnityWebRequest.GetAssetBundle (bundleNames[i], hashes[0], 0))
            {
                // The bare bundle name as URI relies on the cached copy for this hash; any error
                // queues the bundle for download instead.
                UnityWebRequestAsyncOperation op;
                op = www.SendWebRequest ();
                while (!op.isDone)
                {
                    _currLoadingInfo.progress = op.progress;
                    yield return null;
                }

                if(www.isNetworkError || www.isHttpError)
                {
                    _filesToDownload.Add(bundleNames[i]);
                    _isDownloadNecessary = true;
                    continue;
                }

                AssetBundle bundle = DownloadHandlerAssetBundle.GetContent (www);

                // Cached bundles are loaded now, before the server version is known.
                AddAssetBundle (bundleNames [i], bundle);
            }

        }

        // This is also our ensure on which versions are cached.
        // We use this information to verify our getcachedversion requests format.
        char[] separators = {'\n', '\r'};

        for(int i = 0; i < bundleNames.Length; i++)
        {
            // The manifest sits beside the bundle, e.g. "Android/levels.manifest" for bundle
            // "levels".
            string manifestURI = _url + _platformDir + bundleNames[i] + ".manifest";

            _currLoadingInfo.fileName = bundleNames[i] + " Manifest";
            _currLoadingInfo.progress = 0;

            using(UnityWebRequest www = UnityWebRequest.Get(manifestURI))
            {
                UnityWebRequestAsyncOperation op = www.SendWebRequest();

                while (!op.isDone)
                {
                    _currLoadingInfo.progress = op.progress;
                    yield return null;
                }

                if(www.isNetworkError || www.isHttpError)
                {
                    // A failed manifest fetch stops loading; no size is reported.
                    errorHandler.Invoke (www.error, _isDownloadNecessary); 
                    yield break;
                }

                FileVersionInfo fi = new FileVersionInfo ();
                fi.fileName = bundleNames[i];
                // Splitting on both '\n' and '\r' with empties removed handles LF and CRLF files
                // alike.
                string[] data = www.downloadHandler.text.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);

                bool read = false;
                for(int j = 0; j < data.Length; j++)
                {
                    data[j] = data[j].Trim();
                    if(data[j].StartsWith("CRC: ", System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        try
                        {
                            // UInt32.Parse accepts the leading space, so "CRC: 123" gives 123.
                            fi.crc = System.UInt32.Parse (data [j].Substring (data [j].IndexOf (':') + 1));
                        }
                        catch(System.Exception ex)
                        {
                            errorHandler.Invoke(ex.Message, _isDownloadNecessary); 
                            yield break;
                        }
                    }

                    // Only the Hash: line that follows the AssetFileHash: header is used; other
                    // Hash: lines in the manifest are skipped.
                    if(data[j].CompareTo ("AssetFileHash:") == 0)
                    {
                        read = true;
                    }

                    if(read && data[j].StartsWith ("Hash: "))
                    {
                        try
                        {
                            // Skips ':' and the following space, so "Hash: abc" yields "abc".
                            string val = data[j].Substring (data [j].IndexOf (':') + 2);
                            fi.hash = Hash128.Parse (val);
                        }
                        catch(System.Exception ex)
                        {
                            errorHandler.Invoke (ex.Message, _isDownloadNecessary); 
                            yield break;
                        }

                        // Cleared so a later Hash: line cannot overwrite the asset hash.
                        read = false;
                    }
                }

                _fileVersionInfos.Add (fi);
            }// fi read from server manifest OK

        }// fetched all asset bundle manifests

        // Load the cached manifests from disk, if manifest does not match the handlefrom below, add to our download next.
        List<Hash128> cachedVersions = new List<Hash128> ();
        int fviCount = _fileVersionInfos.Count;
        for(int i = 0; i < fviCount; i++)
        {
            cachedVersions.Clear ();

            Caching.GetCachedVersions (_fileVersionInfos [i].fileName, cachedVersions);

            string toLog = string.Empty;
            toLog += "Stored Cache: " + _fileVersionInfos [i].hash + "\n";
            toLog += "Cached Versions: ";

            int cvCount = cachedVersions.Count;
            for(int j = 0; j < cvCount; j++)
            {
                toLog += cachedVersions [j] + "  ";
            }
            Debug.LogWarning (toLog);

            // A server hash missing from every cached version queues the bundle even when an older
            // copy is loaded.
            if(!cachedVersions.Contains (_fileVersionInfos [i].hash))
            {
                Debug.Log ("Uncached file found: " + _fileVersionInfos [i].fileName);
                _filesToDownload.Add (_fileVersionInfos [i].fileName);
            }
        }

        if(_filesToDownload.Count <= 0)
        {
            // Everything current: finishedHandler fires and requiresDownloadHandler is never
            // called.
            finishedHandler.Invoke ();
            yield break;
        }

        ulong totalSize = 0;
        // calculate total size of files that need to be downloaded
        if(!_url.StartsWith ("file"))
        {
            foreach(string filename in _filesToDownload)
            {
                string fileURI = _url + _platformDir + filename;
                using(UnityWebRequest uwr = UnityWebRequest.Head (fileURI))
                {
                    UnityWebRequestAsyncOperation op = uwr.SendWebRequest ();
                    while (!op.isDone)
                    {
                        _currLoadingInfo.progress = op.progress;
                        yield return null;
                    }

                    if(uwr.isNetworkError || uwr.isHttpError)
                    {
                        errorHandler.Invoke (uwr.error, _isDownloadNecessary);
                        yield break;
                    }

                    string contentLength = op.webRequest.GetResponseHeader ("Content-Length");
                    // Sizes add up from Content-Length, e.g. 1,000,000 and 500,000 bytes report
                    // 1,500,000. A response without one adds nothing.
                    totalSize += string.IsNullOrEmpty (contentLength) ? 0 : ulong.Parse (contentLength);
                }
            }
        }

        // The listener decides whether to start LoadFromServer; the flag tells it whether a bundle
        // is missing locally or only outdated.
        requiresDownloadHandler.Invoke(totalSize, _isDownloadNecessary);
    }

    public AssetBundle GetAssetBundle(string bundleName)
    {
        // Unknown names return null here and in the loaders below.
        if(!_loadedBundles.ContainsKey (bundleName))
        {
            return null;
        }
        return _loadedBundles [bundleName];
    }

    public GameObject LoadAsset (string bundleName, string assetName)
    {
        if(!_loadedBundles.ContainsKey (bundleName))
        {
            return null;
        }

        // This is the prefab asset from the bundle, not a scene instance; its shared materials get
        // their shaders reassigned.
        GameObject assetInstance = _loadedBundles [bundleName].LoadAsset<GameObject> (assetName);

        // apply shaders to any renderers that match
        ReApplyShaders (assetInstance);

        return assetInstance;
    }

	public Sprite LoadSprite (string bundleName, string assetName)
	{
		if(!_loadedBundles.ContainsKey (bundleName))
		{
			return null;
		}

		// Sprites get no shader reassignment.
		Sprite assetInstance = _loadedBundles [bundleName].LoadAsset<Sprite> (assetName);

		return assetInstance;
	}

    public AssetBundleRequest AsyncLoadAsset(string bundleName, string assetName)
    {
        if(!_loadedBundles.ContainsKey (bundleName))
        {
            return null;
        }

        // The async result gets no shader reassignment; ReApplyShaders can be called on it once
        // loaded.
        return _loadedBundles [bundleName].LoadAssetAsync<GameObject> (assetName);
    }

    //Hack to replace cached shader information because Unity's Asset Bundles erase it
    //We store the shader name from the source shader in a string and restore it after the backup prefab is read from the Asset Bundle
    //We do this in a helper function so that Block Prefabs can load backup prefabs, and enemies can as well without repeating code
    public static void ReApplyShaders(GameObject obj)
    {
        if(obj == null) { return; }

        if(obj != null)
        {
            Renderer[] rends = obj.GetComponentsInChildren<Renderer>();

            foreach(Renderer rend in rends)
            {
                // Changes go to the shared material assets, so every user of those materials sees
                // them.
                Material[] matsForShaderNaming = rend.sharedMaterials;

                string[] shaderNames = new string[matsForShaderNaming.Length];

                //Store the shader names
                for(int i = 0; i < matsForShaderNaming.Length; ++i)
                {
                    if(matsForShaderNaming[i] == null) { continue; }

                    shaderNames[i] = matsForShaderNaming[i].shader.name;
                }

                //Apply the shader names as pointers to the shaders
                for(int i = 0; i < matsForShaderNaming.Length; ++i)
                {
                    if(matsForShaderNaming[i] == null) { continue; }
                    // Each material's shader is looked up again by its stored name among shaders
                    // available at runtime.
                    matsForShaderNaming[i].shader = Shader.Find(shaderNames[i]);
                }
            }
        }
    }    
}
