// Stand-in for the Unity engine: ScriptableObject, TextAsset and Resources.
using System;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.Call(so, "Awake");
			Engine.Call(so, "OnEnable");
			return so;
		}
	}

	public class TextAsset : Object
	{
		[SerializeField] string m_Text;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Text = text; }
		public string text { get { return m_Text; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(m_Text); } }
	}

	public static class Resources
	{
		/// <summary>
		/// Both unload calls do nothing in this stub; Unity frees the assets' memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		public static void UnloadUnusedAssets() { }
	}
}
