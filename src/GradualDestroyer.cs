/*
 * Destroys queued game objects a batch per frame from one coroutine, so a large clean-up is spread
 * over several frames. Objects come in through the static AddObject, which logs a warning and
 * drops the object when no instance is registered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GradualDestroyer: MonoBehaviour
{
	public static GradualDestroyer Instance { get { return _instance; } }
	private static GradualDestroyer _instance = null;

	public int destroyPerTick = 10;

	private Queue<GameObject> _thingsToDestroy = new Queue<GameObject>();

	private Coroutine _destroying;

	private void OnEnable()
	{
		if (_instance != null && _instance != this)
		{
			Debug.LogWarning("Attempting to create a second GradualDestroyer, destroying new one.");
			Destroy(this);
			return;
		}

		_instance = this;
	}

	private void OnDisable()
	{
		if (_instance != this)
			return;

		_instance = null;
	}

	public static bool IsDestroying
	{
		get { return _instance._destroying != null; }
	}

	public static void AddObject(GameObject gob)
	{
		if (_instance == null)
		{
			Debug.LogWarning("Unable to add object. No GradualDestroyer exists.");
			return;
		}

		_instance.AddToTheList(gob);
	}

	private void AddToTheList(GameObject gob)
	{
		if (gob == null)
			return;

		_thingsToDestroy.Enqueue(gob);

		// The object is detached from its parent at once, so it leaves the hierarchy immediately.
		// A parent destroyed before the queue reaches this object then does not take it down too.
		gob.transform.SetParent(null);

		if (_destroying == null)
			_destroying = StartCoroutine(DestroyAllTheThings());
	}

	private IEnumerator DestroyAllTheThings()
	{
		while (_thingsToDestroy.Count > 0)
		{
			for (int i = 0; i < destroyPerTick && _thingsToDestroy.Count > 0; i++)
			{
				var gob = _thingsToDestroy.Dequeue();
				// Entries already destroyed elsewhere while waiting compare equal to null under
				// Unity's check and are skipped.
				if (gob != null)
					Destroy(gob);
			}

			yield return new WaitForSeconds(0f);
		}

		// Cleared so the next AddToTheList starts a new coroutine.
		_destroying = null;
	}
}
