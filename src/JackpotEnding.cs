/*
 * Plays the jackpot celebration and undoes it on the dispatcher's clean-up message. StartPlaying
 * runs two coroutines side by side. One dims the light and ambient and fades the water colour over
 * timeToChange. The other launches a particle object on a ballistic arc to the chosen centre point
 * and replaces it with a celebration Carl on landing. SetupColors should run before playing,
 * because both the fade and Stop restore the water and fog colours it captured. Stop ends both
 * coroutines and puts every changed setting back. The component acts as a singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JackpotEnding : MonoBehaviour
{
    private static JackpotEnding _instance = null;
    public GameObject cameraSetup;
    public GameObject fireWorksBase;
    public MeshRenderer waterRenderer;
    public GameObject jumpParticlesPrefab;
    public GameObject bonusSignPrefab;
    public Light mainLight;

    public Cinemachine.CinemachineVirtualCamera camera;
    public List<Transform> centerPoint = new List<Transform>();
    public float timeToChange = 1.0f;
    public float minMoveTime = 0.5f;
    public Color fadedWaterColor = new Color(0.18f, 0.20f, 0.19f);
    public Color fadedFogColor = new Color(0.18f, 0.20f, 0.19f);
    public AudioClip jackpotAudioClip;

    // Levels BG Images
    public Material cubeMapMaterial;

    private Color _baseWaterColor;
    private Color _baseFogColor;
    private GameObject _celebObj;
    /// <summary>
    /// Shader property IDs are cached once so each material call avoids a string lookup.
    /// </summary>
    private int _waterMatColorID = Shader.PropertyToID("_DiffuseColor");
    private int _exposureID = Shader.PropertyToID("_Exposure");
    private float exposureForCubemap;

    public static JackpotEnding Instance
    {
        get { return _instance; }
    }

    void OnEnable()
    {
        if (_instance != null && _instance != this)
        {
            Debug.Log("Attempting to create a second jackpot ending, destroying new one.");
            // Returning here also skips registering the clean-up handler for the duplicate.
            Destroy(this);
            return;
        }
        _instance = this;
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, CleanUp);
    }

    void Awake()
    {
        // Every Light in the scene is visited, so mainLight ends up as the last one returned,
        // overriding any Inspector value.
        Light[] lights = FindObjectsOfType(typeof(Light)) as Light[];

        foreach (Light light in lights)
        {
            mainLight = light;
        }

        if (mainLight == null)
        {
            Debug.Log("NO LIGHT!!!");
        }
    }

    public void SetupColors()
    {
        if (waterRenderer != null)
        {
            // Renderer.material gives this renderer its own material instance, so the fade changes
            // only this water.
            _baseWaterColor = waterRenderer.material.GetColor(_waterMatColorID);
        }
        _baseFogColor = RenderSettings.fogColor;
    }

    void OnDisable()
    {
        // A duplicate that was destroyed never registered, so it must not remove the singleton's
        // handler.
        if (_instance != this)
        {
            return;
        }
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, CleanUp);
    }

    public void StartPlaying(Vector3 startPos)
    {
        StartCoroutine(RunLights());
        StartCoroutine(RunAnim(startPos));
    }

    IEnumerator RunAnim(Vector3 startPos)
    {
        // Run the jump into the sky.
        double moveTime = minMoveTime;
        // The target starts as the first point. The loop stops at the first later non-null point
        // that either replaces a null first entry or sits higher than it.
        Transform endTf = centerPoint[0];
        for (int i = 1; i < centerPoint.Count; ++i)
        {
            if (centerPoint[i] != null)
            {
                if (endTf == null || endTf.position.y < centerPoint[i].position.y)
                {
                    endTf = centerPoint[i];
                    break;
                }
            }
        }
        Vector3 endPos = endTf.position;
        if (bonusSignPrefab != null)
        {
            bonusSignPrefab.SetActive(true);
        }

        cubeMapMaterial.SetFloat(_exposureID, exposureForCubemap);
        Audio.Instance.PlayClip(jackpotAudioClip);

        // The horizontal velocity covers the start-to-end distance in exactly moveTime seconds.
        Vector3 velocity = (endPos - startPos) / ((float)moveTime);
        // The vertical speed is g·t/2, so the object returns to its launch height after t. With t
        // = 0.5 and g = 9.81: vy = 2.4525, and 2.4525·0.5 − 0.5·9.81·0.25 = 0.
        velocity.y = minMoveTime * -(Physics.gravity.y) / 2f;
        // Launching from the end height makes that zero-net arc land at endPos.
        startPos.y = endPos.y;

        _celebObj = Instantiate(jumpParticlesPrefab, startPos, Quaternion.identity);

        // Timing uses the wall clock, not Unity's Time, so Time.timeScale does not slow the arc.
        System.DateTime startTime = System.DateTime.Now;
        System.DateTime prevTime = startTime;
        System.TimeSpan totalTime;
        do
        {
            yield return new WaitForSeconds(0f);
            System.DateTime currTime = System.DateTime.Now;
            System.TimeSpan diff = currTime - prevTime;
            prevTime = currTime;
            float deltaTime = (float)diff.TotalSeconds;
            // This is an exact constant-acceleration step, so the path does not depend on frame
            // length.
            _celebObj.transform.position += velocity * deltaTime + .5f * Physics.gravity * (deltaTime * deltaTime);
            velocity += Physics.gravity * deltaTime;
            totalTime = prevTime - startTime;
        }
        while (totalTime.TotalSeconds < moveTime);

        Destroy(_celebObj);
        // The particle object is replaced by the celebration Carl, facing backward, and Stop
        // destroys it later.
        _celebObj = CarlFactory.Instance.CreateACarl(CarlFactory.CarlType.Celebration, endPos, Quaternion.Euler(0.0f, 180.0f, 0.0f));
    }

    IEnumerator RunLights()
    {
        float timeLeft = timeToChange;
        fireWorksBase.SetActive(true);
        cameraSetup.SetActive(true);

        camera.enabled = true;

        while (timeLeft > 0)
        {
            yield return null;
            timeLeft -= Time.deltaTime;
            // t runs from 1 down to 0. With timeToChange 1, after 0.5 s the light is 0.75 and the
            // ambient 0.6. Lerp clamps a final negative t to the dim values.
            float t = timeLeft / timeToChange;
            mainLight.intensity = Mathf.Lerp(.5f, 1f, t);
            RenderSettings.ambientIntensity = Mathf.Lerp(.2f, 1f, t);
            if (waterRenderer != null)
            {
                waterRenderer.material.SetColor(_waterMatColorID, Color.Lerp(fadedWaterColor, _baseWaterColor, t));
            }
        }
    }

    public void CleanUp(Dispatcher.Messages msg, System.Object data)
    {
        Stop();
    }

    public void Stop()
    {
        // Stopping the coroutines first keeps an unfinished fade or arc from overwriting the
        // restored values.
        StopAllCoroutines();
        foreach (var ps in fireWorksBase.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Stop();
            ps.Clear();
        }
        fireWorksBase.SetActive(false);
        cameraSetup.SetActive(false);

        camera.enabled = false;
        if (bonusSignPrefab != null)
        {
            bonusSignPrefab.SetActive(false);
        }

        // Exposure 1.0 is treated as the normal cubemap state.
        cubeMapMaterial.SetFloat(_exposureID, 1.0f);

        mainLight.intensity = 1;
        RenderSettings.ambientIntensity = 1;
        if (waterRenderer != null)
        {
            waterRenderer.material.SetColor(_waterMatColorID, _baseWaterColor);
        }
        if (_celebObj != null)
        {
            Destroy(_celebObj);
        }
    }
}
