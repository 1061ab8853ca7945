/*
 * Rotates this object every frame by speed, in degrees per second on each axis.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
    public Vector3 speed = new Vector3(0, 0, 15);

    void Update () {
        transform.Rotate(speed * Time.deltaTime);
    }
}
