/*
 * Pairs each skybox material with a fog color by index and, on Awake and on every
 * CLEAN_UP_CONFIGURABLES message, applies one random pair to RenderSettings, turns fog on and
 * refreshes environment lighting. The handler is registered only while the component is enabled.
 */
using UnityEngine;

public class RandomSkybox : MonoBehaviour
{
    public Material[] skyboxMat;

    private Color[] fogColors;
    public Color currentFogColor;
    private readonly float[] fogColorValues = new float[] {
        163/255f, 214/255f, 239/255f,
        246/255f, 237/255f, 191/255f,
        163/255f, 214/255f, 239/255f

    };

    private void Awake()
    {
        fogColors = new Color[skyboxMat.Length];
        for(int i = 0; i < skyboxMat.Length; ++i)
        {
            // Colors are read three floats per material, e.g. material 1 uses table entries 3, 4
            // and 5, so the table needs three values for each material.
            fogColors[i].r = fogColorValues[(i*3) + 0];
            fogColors[i].g = fogColorValues[(i*3) + 1];
            fogColors[i].b = fogColorValues[(i*3) + 2];
            fogColors[i].a = 1f;
        }
        
        setupRandomSkybox();
    }

    private void OnEnable()
    {
        Dispatcher.RecordMessageHandler(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, createRandomSkybox);
    }

    private void OnDisable()
    {
        Dispatcher.EraseMessageHandler(Dispatcher.Messages.CLEAN_UP_CONFIGURABLES, createRandomSkybox);
    }

    private void createRandomSkybox(Dispatcher.Messages messageID, object data)
    {
        setupRandomSkybox();
    }

    private void setupRandomSkybox()
    {
        int i = Random.Range(0,  fogColors.Length);
        currentFogColor = fogColors[i];

        RenderSettings.fogColor = currentFogColor;
        RenderSettings.skybox = skyboxMat[i];
        RenderSettings.fog = true;
        DynamicGI.UpdateEnvironment();
    }
}
