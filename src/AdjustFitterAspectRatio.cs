using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AspectRatioFitter))]
public class AdjustFitterAspectRatio : MonoBehaviour
{
	AspectRatioFitter _fitter;
	// Start is called before the first frame update
	void Start()
	{
		_fitter = GetComponent<AspectRatioFitter>();
		_fitter.aspectRatio = Camera.main.aspect;
		Destroy(this);
	}
}
