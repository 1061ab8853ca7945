/*
 * Sets this object's z angle from the zRot curve over time. It loops over twice the last key's
 * time and plays at a time scale that starts at 0.7.
 */
using UnityEngine;

public class ProceduralPivotAnim : MonoBehaviour
{
	//Editor stuff
	//Curves
	public AnimationCurve zRot;

	private float _timePassed;
	private bool _isRunning;
	private float _lastTime;

	private float _timeScale;
	private const float SmallestValue = .7f;
	private const float GameAssistValue = .05f;

	// Use this for initialization
	void Start ()
	{
		_timePassed = 0;
		_isRunning = true;

		_lastTime = 0;
		for (int i = 0; i < zRot.length; i++)
		{
			if (zRot.keys[i].time > _lastTime)
				_lastTime = zRot.keys[i].time;
		}
		// Example: a last key at 1.5 s gives a 3 s loop. The second half is sampled past the last
		// key, so its shape follows the curve's wrap mode.
		_lastTime *= 2;

		_timeScale = SmallestValue;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(_isRunning)
		{
			_timePassed += Time.deltaTime * _timeScale;
			// An empty curve leaves _lastTime at zero, and the wrap is skipped rather than looping
			// forever.
			while (_lastTime > 0 && _timePassed >= _lastTime)
			{
				_timePassed -= _lastTime;
			}
		}
	
		// Keeps the current x and y angles and replaces only z.
		Vector3 dir = this.transform.rotation.eulerAngles;
		dir.z = zRot.Evaluate(_timePassed);
		this.transform.rotation = Quaternion.Euler(dir);
	}

	public void Pause()
	{
		_isRunning = false;
	}

	public void Resume()
	{
		_isRunning = true;
	}

	public void resetGameAssist()
	{
		_timeScale = 1f;
	}

	/// <summary>
	/// Lowers the scale by 0.05 only while it is above 0.7. Start already sets 0.7, so this has no
	/// effect until resetGameAssist raises the scale to 1.
	/// </summary>
	public void makeGameEasier()
	{
		if(_timeScale > SmallestValue)
		{
			_timeScale -= GameAssistValue;
		}
	}
}
