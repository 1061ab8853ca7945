using UnityEngine;

/// <summary>
/// Materials loaded from Asset Bundles lose their shader references after serialization.
/// On start, this looks up every material's shader again by its name so it renders correctly,
/// then removes itself.
/// </summary>
public class ReapplyShaders : MonoBehaviour
{
    void Start ()
    {
        Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
        foreach(Renderer rend in rends)
        {
            // sharedMaterials changes the material assets themselves, so every renderer sharing
            // them is affected and no copies are made.
            Material[] matsForShaderNaming = rend.sharedMaterials;
            string[] shaderNames = new string[matsForShaderNaming.Length];
            // store the shader names
            for(int s = 0; s < matsForShaderNaming.Length; ++s)
            {
                // Empty material slots are skipped in both passes.
                if(matsForShaderNaming[s] == null) { continue; }

                shaderNames[s] = matsForShaderNaming[s].shader.name;
            }
            // apply the shader names as shader pointers
            for(int m = 0; m < matsForShaderNaming.Length; ++m)
            {
                if(matsForShaderNaming[m] == null) { continue; }

                matsForShaderNaming[m].shader = Shader.Find(shaderNames[m]);
            }
        }

        // Removes only this component; the GameObject stays.
        Destroy(this);
    }
}
