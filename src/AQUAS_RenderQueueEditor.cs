using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script allows you to set the renderQueue of the renderer attached to the same GameObject as this script by entering a value in the Inspector.
/// </summary>
[AddComponentMenu("AQUAS/Render Queue Controller")]
[ExecuteInEditMode]
public class AQUAS_RenderQueueEditor : MonoBehaviour
{
    /// <summary>Sets the sharedMaterial's renderQueue.</summary>
    public int renderQueueIndex = -1;

    /// <summary>
    /// Sets the sharedMaterial renderQueue to the value entered in the inspector.
    /// </summary>
    private void Update()
    {
        // Runs every frame, in edit mode too, so any other change to this shared material's
        // renderQueue is overwritten; it also changes every object that shares the material.
        GetComponent<Renderer>().sharedMaterial.renderQueue = renderQueueIndex;
    }
}
