/*
 * At Start, sets local x and z scale to a tenth of the camera's pixel width and height.
 */
using UnityEngine;

public class FitToScreen : MonoBehaviour
{
	public Camera cameraToFit;

    void Start()
	{
        Vector3 scale = transform.localScale;
		scale.x = cameraToFit.pixelWidth / 10.0f;
		scale.z = cameraToFit.pixelHeight / 10.0f;
		transform.localScale = scale;
	}
}
