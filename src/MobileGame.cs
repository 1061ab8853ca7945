/*
 * Runs one round of the game: SetupGame spawns the world pieces from the "world" asset bundle, a
 * RAGDOLL_SPAWNED message starts watching one named body until it settles, and the settled score
 * then picks one of three ending coroutines, each of which ends in PostGameFinished. Coin and buck
 * messages and the landing bonus all pass through GotCurrency, which credits the inventory and
 * logs the gain for later display. RunRebuild separately clears and respawns the configurable
 * level under a seeded random state, then calls back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class MobileGame : MonoBehaviour {
    //Singleton
    static private MobileGame _instance = null;
    static public MobileGame Instance { get { return _instance; } }

    [Header("Primary Light")]
    public Light primaryLight;

    [Header("Landing Audio")]
    public AudioClip[] landedOnBuildingSounds;
    public AudioClip[] landedOnGroundSounds;

    [Header("Prefabs")]
    [ShowOnly]
    public GameObject cannonPrefab;
    [ShowOnly]
    public GameObject cameraSystemPrefab;
    [ShowOnly]
    public GameObject bgObjsPrefab;
    [ShowOnly]
    public GameObject jackpotCelebrationPrefab;
    [ShowOnly]
    public GameObject birdManagerPrefab;

    [Header("Spawn Points")]
    public Transform cannonSpawnPos;
    public Transform cameraSystemSpawnPos;
    public Transform bgObjsSpawnPos;
    public Transform jackpotSpawnPos;
    public Transform birdManagerSpawnPos;

    private GameObject _cannonObj;
    private GameObject _cameraSystemObj;
    private GameObject _bgObjsObj;
    private GameObject _jackpotCelebrationObj;
    private GameObject _birdManagerObj;

    [Header("Camera")]
    public CameraLayout cameraLayout;

    [Header("Ragdoll")]
    public string watchedNode;

    [NonSerialized]
    public Cannon cannon;

    [NonSerialized]
    public bool gameOver;

    [NonSerialized]
    public bool jackpotWinner;

    [Header("Celebration")]
    public GameObject celebrationPrefab;
    public GameObject celebrationFXPrefab;
    public Transform cameraTargetGroup;

    [NonSerialized]
    public PlayerInventory playerInventory;

    [NonSerialized]
    public CharacterDisplay storeDisplay;

    JackpotEnding jackpotEnding;

    /// <summary>
    /// Body of the current ragdoll being tracked; while it is non-null Fire does nothing, so it
    /// also marks a round in progress.
    /// </summary>
    Rigidbody _watchedRB;

    List<int> _scores = new List<int>();

    public delegate void RebuildFinished();

    RebuildFinished _rebuildFinished;

    /// <summary>
    /// Every gain since the last ClearCurrencyGains, in arrival order, returned by
    /// GetCurrencyGains.
    /// </summary>
    List<CurrencyGain> _gains = new List<CurrencyGain>();

    /// <summary>
    /// One gain event: a description plus the coin and buck amounts credited under it.
    /// </summary>
    public struct CurrencyGain {
        public string desc;
        public int coins;
        public int bucks;

        public CurrencyGain(string desc, int coins, int bucks) {
            this.desc = desc;
            this.coins = coins;
            this.bucks = bucks;
        }
    }

    private void OnEnable() {
        if (_instance != null && _instance != this) {
            Debug.Log("Attemting to create a second MobileGame instance. Destroying new one.");
            // Only this component is destroyed, not its GameObject, and the early return skips
            // handler registration so no message is handled twice.
            UnityEngine.Object.Destroy(this);
            return;
        }

        _instance = this;

        Dispatcher.RecordMessageHandler(Dispatcher.Messages.RAGDOLL_SPAWNED, RagdollSpawned);
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.GOT_COINS, HandleGotCoins);
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.GOT_BUCKS, HandleGotBucks);

        gameOver = false;
        jackpotWinner = false;

        playerInventory = PlayerInventory.LoadData();
        playerInventory.CheckMessageReset();
        playerInventory.RegisterChallengeMessageHandling();
    }

    public void SetupGame() {
        //Load the cannon
        cannonPrefab = AssetBundleLoader.Instance.LoadAsset("world", "BaseTile");
        // Each piece is optional: a null load skips instantiation and leaves the matching object
        // and component references unset.
        if(cannonPrefab != null) {
            _cannonObj = Instantiate(cannonPrefab, cannonSpawnPos.position, cannonSpawnPos.rotation);

            cannon = _cannonObj.GetComponentInChildren<Cannon>();
        }

        //Camera System
        cameraSystemPrefab = AssetBundleLoader.Instance.LoadAsset("world", "MobileCameraLayout");
        if(cameraSystemPrefab != null) {
            _cameraSystemObj = Instantiate(cameraSystemPrefab, cameraSystemSpawnPos.position, cameraSystemSpawnPos.rotation);

            cameraLayout = _cameraSystemObj.GetComponentInChildren<CameraLayout>();
            cameraLayout.ResetCameras(null);

            cameraLayout.primaryCamera.Follow = cameraTargetGroup;
        }

        //Background Items
        bgObjsPrefab = AssetBundleLoader.Instance.LoadAsset("world", "MobileBackgroundObjects");
        if(bgObjsPrefab != null) {
            _bgObjsObj = Instantiate(bgObjsPrefab, bgObjsSpawnPos.position, bgObjsSpawnPos.rotation);
        }

        //Jackpot Celebration
        jackpotCelebrationPrefab = AssetBundleLoader.Instance.LoadAsset("world", "JackpotCelebration");
        if(jackpotCelebrationPrefab != null) {
            _jackpotCelebrationObj = Instantiate(jackpotCelebrationPrefab, jackpotSpawnPos.position, jackpotSpawnPos.rotation);
            jackpotEnding = _jackpotCelebrationObj.GetComponent<JackpotEnding>();
            // Searches the background instance spawned just above, so this block needs the
            // background loaded first; the first object on the Water layer supplies the renderer,
            // else it is null.
            Transform tf = FindFirstObjWithLayer(_bgObjsObj.transform, LayerMask.NameToLayer("Water"));
            if(tf != null) {
                jackpotEnding.waterRenderer = tf.gameObject.GetComponent<MeshRenderer>();
            } else {
                jackpotEnding.waterRenderer = null;
            }
            jackpotEnding.mainLight = primaryLight;

            jackpotEnding.SetupColors();
        }

        //Birds
        birdManagerPrefab = AssetBundleLoader.Instance.LoadAsset("world", "BirdManager");
        if(birdManagerPrefab != null) {
            _birdManagerObj = Instantiate(birdManagerPrefab, birdManagerSpawnPos.position, birdManagerSpawnPos.rotation);
        }
    }

    /// <summary>
    /// Depth-first pre-order search: the node is tested before its children and children in index
    /// order, so a match anywhere under child 0 beats a direct match at child 1; null when nothing
    /// in the subtree matches.
    /// </summary>
    Transform FindFirstObjWithLayer(Transform tf, int layer) {
        if(tf.gameObject.layer == layer) {
            return tf;
        }

        for(int i = 0; i < tf.childCount; i++) {
            Transform childWinner = FindFirstObjWithLayer(tf.GetChild(i), layer);

            if(childWinner != null) {
                return childWinner;
            }
        }

        return null;
    }

    private void OnDisable() {
        // Only the registered instance unwinds shared state, so disabling a rejected duplicate
        // leaves the live singleton's handlers registered.
        if (_instance != this) {
            return;
        }

        _instance = null;

        Dispatcher.EraseMessageHandler(Dispatcher.Messages.RAGDOLL_SPAWNED, RagdollSpawned);
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.GOT_COINS, HandleGotCoins);
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.GOT_BUCKS, HandleGotBucks);

        UnityEngine.Object.Destroy(_cannonObj);
        UnityEngine.Object.Destroy(_cameraSystemObj);
        playerInventory.DeRegisterChallengeMessageHandling();
    }

    void RagdollSpawned(Dispatcher.Messages messageID, object data) {
        Rigidbody[] rigidbodies = ((GameObject)data).GetComponentsInChildren<Rigidbody>();

        // No break: if several bodies share the watched name, the last one found is kept.
        for (int i = 0; i < rigidbodies.Length; i++) {
            if (rigidbodies[i].gameObject.name.Equals(watchedNode)) {
                _watchedRB = rigidbodies[i];
            }
        }

        StartCoroutine(WatchForBodyRest());
    }

    public void Fire() {
        // Blocks a new shot until an ending has destroyed the previous ragdoll and cleared this
        // field.
        if (_watchedRB != null) {
            return;
        }

        cannon.Fire();
    }

    public void ResetCannon() {
        cannon.ResetAnim();
    }

    public void RespawnLevelConfiguration() {
    }

    private void ChooseEndingType() {
        if (GameScore.Instance.GotDefaultScore) {
            StartCoroutine(GotDefaultScore());
        }
        else if (GameScore.Instance.GotJackpotScore) {
            StartCoroutine(GotJackpotScore());
        }
        else {
            StartCoroutine(GotCelebrationScore());
        }
    }

    /// <summary>
    /// Polls every 0.25 s. Motion above 0.04 squared speed (0.2 units/s) zeroes the counter before
    /// the wait, so it ends after the last moving check plus three still ones: moving at tick 10
    /// gives 0.25, then 0.5, 0.75, 1.0 at ticks 11 to 13. From 25 s on motion no longer resets it,
    /// capping the wait near 25.75 s.
    /// </summary>
    System.Collections.IEnumerator WatchForBodyRest() {
        _scores.Clear();

        float totalTime = 0;

        float deactivateDelay = 0;

        while (true) {
            if (_watchedRB.velocity.sqrMagnitude > 0.04f && totalTime < 25f) {
                deactivateDelay = 0;
            }

            yield return new WaitForSeconds(0.25f);

            totalTime += 0.25f;

            deactivateDelay += 0.25f;

            if (deactivateDelay >= 1f) {
                break;
            }
        }

        // Score is read only once the body has settled; gameScore is credited as coins with no
        // bucks before the ending is chosen.
        GameScore.Instance.FindScore();
        GotCurrency(new CurrencyGain("Landing Bonus", GameScore.Instance.gameScore,0));

        // Default score is checked first, so it wins over jackpot if both flags are set.
        if (GameScore.Instance.GotDefaultScore) {
            StartCoroutine(GotDefaultScore());
        }
        else if (GameScore.Instance.GotJackpotScore) {
            StartCoroutine(GotJackpotScore());
        }
        else {
            StartCoroutine(GotCelebrationScore());
        }
    }

    void DestroyWatchedRB() {
        if (_watchedRB == null) {
            return;
        }

        // Climbs to the top-most transform so the whole ragdoll hierarchy is destroyed, not just
        // the watched body.
        Transform root = _watchedRB.transform;

        while (root.parent != null) {
            root = root.parent;
        }

        UnityEngine.Object.Destroy(root.gameObject);

        _watchedRB = null;
    }

    Vector3 GetRestPoint() {
        // Point 0.1 units below the watched body, used to place ending effects; it reads
        // _watchedRB, so the endings call it before DestroyWatchedRB.
        return _watchedRB.position + Vector3.down * 0.1f;
    }

    /// <summary>
    /// Shared tail of every ending: removes any remaining ragdoll, marks and resets GameScore,
    /// resets cameras, and dispatches ROUND_FINISHED last, after that reset.
    /// </summary>
    void PostGameFinished() {
        DestroyWatchedRB();

        GameScore.Instance.gameOver = true;

        GameScore.Instance.resetForNextGame();

        cameraLayout.ResetCameras(null);

        Dispatcher.Dispatch(Dispatcher.Messages.ROUND_FINISHED, null);
    }

    System.Collections.IEnumerator GotJackpotScore() {
        jackpotEnding.StartPlaying(GetRestPoint());

        DestroyWatchedRB();

        // The jackpot effect runs a fixed 10 s before it is stopped.
        yield return new WaitForSeconds(10f);

        jackpotEnding.Stop();

        PostGameFinished();
    }

    System.Collections.IEnumerator GotCelebrationScore() {
        Vector3 bestPos = GetRestPoint();

        // Hit sounds already playing are cut, then every building-landing clip is played at once
        // rather than one picked at random.
        Audio.Instance.StopAllClips(AudioType.Effect_Cannon_Hit);
        Audio.Instance.StopAllClips(AudioType.Effect_Ground_Hit);

        for(int i = 0; i < landedOnBuildingSounds.Length; i++) {
            Audio.Instance.PlayClip(landedOnBuildingSounds[i], AudioType.Effect_Cannon_Hit, 1f);
        }

        DestroyWatchedRB();

        Instantiate(celebrationFXPrefab, bestPos, Quaternion.identity);
        
        yield return new WaitForSeconds(.25f);

        // The celebration figure appears 0.25 s after the effect at the same point, turned 180
        // degrees about the vertical axis.
        CarlFactory.Instance.CreateACarl(CarlFactory.CarlType.Celebration, bestPos, Quaternion.Euler(0, 180, 0), null);

        yield return new WaitForSeconds(5f);

        PostGameFinished();
    }

    System.Collections.IEnumerator GotDefaultScore() {
        AudioStorage.Instance.outroSounds.PlaySound();
        AudioStorage.Instance.outroSounds.ResetFilters();

        // One ground clip is picked at random, with a last argument varied between 0.9 and 1.1.
        Audio.Instance.PlayClip(landedOnGroundSounds[UnityEngine.Random.Range(0, landedOnGroundSounds.Length)], AudioType.Effect_Cannon_Hit, UnityEngine.Random.Range(0.9f, 1.1f));

        yield return new WaitForSeconds(1.5f);

        PostGameFinished();
    }

    void HandleGotCoins(Dispatcher.Messages messageID, object data) {
        GotCurrency((CurrencyGain)data);
    }

    void HandleGotBucks(Dispatcher.Messages messageID, object data) {
        GotCurrency((CurrencyGain)data);
    }

    /// <summary>
    /// Single path for all currency: logs the gain, then adds both amounts, so a coins-only gain
    /// still calls AddBucks with 0.
    /// </summary>
    void GotCurrency(CurrencyGain gain) {
        _gains.Add(gain);

        playerInventory.AddCoins(gain.coins, gain.desc, false);
        playerInventory.AddBucks(gain.bucks, gain.desc, true);
    }

    public CurrencyGain[] GetCurrencyGains() {
        return _gains.ToArray();
    }

    public void ClearCurrencyGains() {
        _gains.Clear();
    }

    /// <summary>
    /// Only one callback is stored; a second call before the first rebuild ends replaces it, and
    /// both coroutines then call the newer one.
    /// </summary>
    public void StartLevelRebuild(RebuildFinished onFinished) {
        _rebuildFinished = onFinished;

        StartCoroutine(RunRebuild());
    }

    System.Collections.IEnumerator RunRebuild() {
        Dispatcher.Dispatch(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, null);

        // WaitForSeconds(0) still yields, so this polls about once per frame until the destroyer
        // is done.
        while (GradualDestroyer.IsDestroying) {
            yield return new WaitForSeconds(0.0f);
        }

        Dispatcher.Dispatch(Dispatcher.Messages.RESET_CONFIGURABLE_LISTEN, null);

        // Saves the global random state and seeds from the inventory so the respawn lays out the
        // same way for the same seed.
        UnityEngine.Random.State originalState = UnityEngine.Random.state;
        UnityEngine.Random.InitState(MobileGame.Instance.playerInventory.GetSeed());

        Dispatcher.Dispatch(Dispatcher.Messages.RESPAWN_CONFIGURABLES, null);

        // Creation can span frames, so the seeded state stays in place until it finishes, and only
        // then is the earlier state restored.
        while (GradualCreator.IsCreating) {
            yield return new WaitForSeconds(0.0f);
        }

        UnityEngine.Random.state = originalState;

        // A null callback is allowed and simply skipped.
        if (_rebuildFinished != null) {
            _rebuildFinished();
        }
    }
}
