/*
 * Arcade version of the Carl factory: it builds a Carl by instantiating the prefab that matches
 * the requested CarlType at the given pose.
 */
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

public class ArcadeCarlFactory : CarlFactory
{
    public GameObject ragDollCarlPrefab;
    public GameObject celebrationCarlPrefab;
    
    /// <summary>
    /// itemIDs is accepted for the base signature but not used here.
    /// </summary>
    public override GameObject CreateACarl(CarlType type, Vector3 position, Quaternion rotation, List<string> itemIDs = null)
    {
        switch (type)
        {
            case CarlType.RagDoll:
                return Instantiate(ragDollCarlPrefab, position, rotation);
            case CarlType.Celebration:
                return Instantiate(celebrationCarlPrefab, position, rotation);
            default:
                // Any type other than RagDoll or Celebration throws.
                throw new InvalidEnumArgumentException("type", (int)type, type.GetType());
        }
    }
}
