using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts its Text from one value to another over a time, then reports it is done.
/// </summary>
[RequireComponent(typeof(Text))]
public class NumberCounter : MonoBehaviour
{
	private int _start;
	private int _end;
	private int _time;
	private float _delay;
	private bool _countUp;
	private Action _onDone;

	public void SetValues(int start, int end, int time, float delay, bool countUp, Action onDone)
	{
		_start = start;
		_end = end;
		_time = time;
		_delay = delay;
		_countUp = countUp;
		_onDone = onDone;
	}

	/// <summary>
	/// Shows the start value at once; counting begins after the delay. A second call restarts.
	/// </summary>
	public void StartCounting()
	{
		StopAllCoroutines();
		GetComponent<Text>().text = _start.ToString();
		StartCoroutine(Count());
	}

	IEnumerator Count()
	{
		Text text = GetComponent<Text>();
		if (_delay > 0f)
			yield return new WaitForSeconds(_delay);

		for (float elapsed = 0f; elapsed < _time; elapsed += Time.deltaTime)
		{
			float value = Mathf.Lerp(_start, _end, elapsed / _time);
			// Rounded against the direction of counting, so the end value only shows at the end.
			text.text = (_countUp ? Mathf.FloorToInt(value) : Mathf.CeilToInt(value)).ToString();
			yield return null;
		}

		text.text = _end.ToString();
		if (_onDone != null)
			_onDone();
	}
}
