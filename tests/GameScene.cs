// Test helper: the mobile scene's game object with the player's inventory and the challenges it counts.
using System;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;

public abstract class GameScene : Scene
{
	protected readonly PlayerInventory inv;

	protected GameScene()
	{
		inv = StartGame();
	}

	/// <summary>A component on an inactive object, to be given its fields before OnEnable.</summary>
	protected static T Inactive<T>(string name) where T : Component
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g.AddComponent<T>();
	}

	/// <summary>The inventory loaded from its save as if the save were written age ago.</summary>
	protected static PlayerInventory Aged(PlayerInventory saved, TimeSpan age)
	{
		SerializationInfo info = new SerializationInfo(typeof(PlayerInventory), new FormatterConverter());
		SerializationInfo aged = new SerializationInfo(typeof(PlayerInventory), new FormatterConverter());
		saved.GetObjectData(info, new StreamingContext());
		foreach (SerializationEntry e in info)
			aged.AddValue(e.Name, e.Value is long time && time != 0 ? DateTime.FromBinary(time).Subtract(age).ToBinary() : e.Value, e.ObjectType);
		return (PlayerInventory)Activator.CreateInstance(typeof(PlayerInventory), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { aged, new StreamingContext() }, null);
	}
}
