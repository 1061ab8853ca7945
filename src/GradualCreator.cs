/*
 * Spreads object instantiation across frames. Requests enter a queue through a static entry point.
 * A single coroutine creates at most createPerTick of them per frame, places each under its parent
 * with the stored local transform, and hands it to the requesting configurable object. The
 * coroutine starts when an entry arrives while idle and clears its handle once the queue drains;
 * IsCreating reports that handle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GradualCreator: MonoBehaviour
{
	private class Entry
	{
		public GameObject prefab;
		public Transform parent;
		public Vector3 offset;
		public Quaternion localRot;
		public Vector3 localScale;

		public bool skipCreate;

		public ConfigurableObject config;

		public Entry(GameObject prefab, Transform parent, Vector3 offset, Quaternion localRot, Vector3 localScale, bool skipCreate, ConfigurableObject config)
		{
			this.prefab = prefab;
			this.parent = parent;
			this.offset = offset;
			this.localRot = localRot;
			this.localScale = localScale;
			this.skipCreate = skipCreate;
			this.config = config;
		}
	}

	public static GradualCreator Instance { get { return _instance; } }
	private static GradualCreator _instance = null;

	public int createPerTick = 10;

	private Coroutine _creating;

	private void OnEnable()
	{
		if (_instance != null && _instance != this)
		{
			Debug.Log("Attempting to create a second GradualCreator, destroying the new one.");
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

	public static bool IsCreating
	{
		// Reads the instance field directly, so an enabled GradualCreator must exist when this is
		// read.
		get { return _instance._creating != null; }
	}

	public static void AddEntry(GameObject prefab, Transform parent, Vector3 offset, Quaternion localRot, Vector3 localScale, bool skipCreate, ConfigurableObject config)
	{
		// With no registered instance, the request is dropped without any message and nothing is
		// created.
		if (_instance == null)
			return;

		_instance.AddCreationEntry(prefab, parent, offset, localRot, localScale, skipCreate, config);
	}

	private Queue<Entry> _creationEntries = new Queue<Entry>();

	private void AddCreationEntry(GameObject prefab, Transform parent, Vector3 offset, Quaternion localRot, Vector3 localScale, bool skipCreate, ConfigurableObject config)
	{
		_creationEntries.Enqueue(new Entry(prefab, parent, offset, localRot, localScale, skipCreate, config));

		// Only one coroutine runs at a time; later entries join the queue it is already draining.
		if (_creating == null)
			_creating = StartCoroutine(CreateTheThings());
	}

	private IEnumerator CreateTheThings()
	{
		while (_creationEntries.Count > 0)
		{
			// With createPerTick at 10 and 25 queued entries, successive frames create 10, 10 and
			// then 5. Entries added meanwhile are picked up by the same loop.
			for (int i = 0; i < createPerTick && _creationEntries.Count > 0; i++)
			{
				var ent = _creationEntries.Dequeue();
				var ng = Instantiate(ent.prefab, ent.parent);
				ng.transform.localPosition = ent.offset;
				ng.transform.localRotation = ent.localRot;
				ng.transform.localScale = ent.localScale;
				ent.config.HandleSpawnedObject(ng, ent.skipCreate);
			}

			// A zero-second wait still suspends until a later frame, which is what spreads the
			// work out.
			yield return new WaitForSeconds(0f);
		}

		// Cleared so the next AddCreationEntry starts a new coroutine.
		_creating = null;
	}
}
