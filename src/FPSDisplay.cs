/*
 * Shows a smoothed frame time: each frame moves the average 10% toward the new delta, so 20 ms
 * then 30 ms gives 21 ms, about 48 fps.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour {
	private float deltaTime = 0.0f;

	private Text fpsText = null;

	void Start()
	{		
		fpsText = GetComponent<Text>();
	}
	void Update()
	{
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		fpsText.text = text;
	}
}
