/*
 * Holds the floor position transforms on a building's left and right sides.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public Transform[] leftFloorPos;
    public Transform[] rightFloorPos;
}
