// Stand-in for the Unity engine: Time, Input, Application, Debug and Screen, fed by the Engine's player loop and the host.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float s_DeltaTime;
		internal static bool s_InFixedStep;
		public static float time { get; private set; }
		public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float frame)
		{
			frameCount++;
			s_DeltaTime = frame * timeScale;
			time += s_DeltaTime;
		}

		internal static void Reset()
		{
			time = s_DeltaTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		static string s_Next = "";
		public static string inputString { get; private set; } = "";

		/// <summary>Host side: text typed during the next frame; each character also counts as its key going down.</summary>
		public static void Type(string text) { s_Next += text; }
		/// <summary>
		/// A key counts as down here only if its character came in through Type for this frame, in
		/// either case; Unity tracks key state apart from inputString.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return inputString.IndexOf(char.ToLowerInvariant((char)key)) >= 0 || inputString.IndexOf(char.ToUpperInvariant((char)key)) >= 0; }

		internal static void BeginFrame() { inputString = s_Next; s_Next = ""; }
		internal static void Reset() { inputString = s_Next = ""; }
	}

	public enum RuntimePlatform { Android = 11 }

	public static class Application
	{
		public delegate void LowMemoryCallback();
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		/// <summary>
		/// Handlers are dropped and the event is never raised in this stub; Unity raises it when
		/// the device runs low on memory.
		/// </summary>
		public static event LowMemoryCallback lowMemory { add { } remove { } }
		public static event LogCallback logMessageReceived;

		/// <summary>Where saves go; the host (or a test) sets it.</summary>
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "carl-data");
		/// <summary>
		/// Both values are fixed in this stub, so code cannot be run here as the editor or another
		/// platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return true; } }

		public static void Quit() { Engine.quitRequested = true; }
		internal static void Log(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Whether log lines are written to the console (the game's log is what the host shows).</summary>
		public static bool echo = true;

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }
		public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Error); }
		public static void LogException(Exception exception) { Write(exception, LogType.Exception); }

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (echo) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Log(text, type);
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}
}
