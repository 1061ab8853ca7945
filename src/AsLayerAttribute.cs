using UnityEngine;

/// <summary>
/// Marks an int field to be drawn as a layer in the inspector; holds no data.
/// </summary>
public class AsLayerAttribute : PropertyAttribute
{

}
