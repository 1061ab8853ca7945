/*
 * Holds a scene-wide list of named integer settings behind a static instance; a later duplicate
 * destroys itself, and values are looked up by name.
 */
using UnityEngine;

public class ArcadeConfig: MonoBehaviour
{
	public static ArcadeConfig Instance { get { return _instance; } }
	private static ArcadeConfig _instance = null;

	[System.Serializable]
	public class ConfigValue
	{
		public string name;
		public int value;
	}

	public ConfigValue[] configValues;

	private void OnEnable()
	{
		if (_instance != null && _instance != this)
		{
			Debug.LogWarning("Creating a second instance of ArcadeConfig, destorying new one.");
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

	public ConfigValue GetValue(string name)
	{
		for (int i = 0; i < configValues.Length; i++)
		{
			// The first entry whose name compares equal wins; if no name matches, null is
			// returned.
			if (configValues[i].name.CompareTo(name) == 0)
				return configValues[i];
		}

		return null;
	}
}
