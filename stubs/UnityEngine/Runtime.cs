// Stand-in for the Unity engine: time, input fed by the host, screen, platform, logs, prefs kept in
// memory, resources read from the Resources folder beside the build, yield instructions and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1;
	}

	public enum TouchPhase { Began, Moved, Ended }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode { Space }

	/// <summary>What the host feeds stays until it feeds something else.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		/// <summary>
		/// Reads return this very array, so code can change touches[0] in place, whereas Unity's
		/// Input.touches returns a new copy on each read.
		/// </summary>
		public static Touch[] touches = new Touch[0];
		static readonly bool[] mouse = new bool[3], mouse_before = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keys_before = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButton(int button) => mouse[button];
		public static bool GetMouseButtonDown(int button) => mouse[button] && !mouse_before[button];
		public static bool GetMouseButtonUp(int button) => !mouse[button] && mouse_before[button];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keys_before.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

		public static void SetMouseButton(int button, bool held) => mouse[button] = held;
		public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		internal static void EndFrame()
		{
			mouse.CopyTo(mouse_before, 0);
			keys_before.Clear();
			keys_before.UnionWith(keys);
		}

		internal static void Reset()
		{
			Array.Clear(mouse);
			keys.Clear();
			axes.Clear();
			EndFrame();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280 by 720 unless set, whereas Unity reports the real window size.
		/// </summary>
		public static int width = 1280, height = 720;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer, tvOS }

	public static class Application
	{
		/// <summary>
		/// This is always false here, whereas in Unity it is true when running inside the editor.
		/// </summary>
		public static bool isEditor => false;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	}

	public static class SystemInfo
	{
		/// <summary>Derived from this machine's name and user.</summary>
		public static string deviceUniqueIdentifier => Convert.ToHexString(
			SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}

	public static class Debug
	{
		/// <summary>
		/// This is always false here, whereas Unity gives true in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild => false;
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value;
		public static void DeleteKey(string key) => prefs.Remove(key);
		public static void DeleteAll() => prefs.Clear();
	}

	public static class Resources
	{
		/// <summary>A TextAsset from name.txt; any other asset from name.asset, whose "field: value" lines
		/// set its public fields. Null when there is no such file.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (systemTypeInstance == typeof(TextAsset))
				return File.Exists(file + ".txt") ? new TextAsset(File.ReadAllText(file + ".txt")) : null;
			if (!File.Exists(file + ".asset")) return null;
			var asset = (Object)Activator.CreateInstance(systemTypeInstance);
			foreach (string line in File.ReadAllLines(file + ".asset"))
			{
				int colon = line.IndexOf(':');
				FieldInfo field = colon > 0 ? systemTypeInstance.GetField(line.Substring(0, colon).Trim()) : null;
				field?.SetValue(asset, Convert.ChangeType(line.Substring(colon + 1).Trim(), field.FieldType, CultureInfo.InvariantCulture));
			}
			return asset;
		}
	}

	/// <summary>There is no Java VM here: every Java class fails to load.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className) => throw new NotSupportedException("No Java VM to load " + className);
		public T GetStatic<T>(string fieldName) => throw new NotSupportedException();
		public T CallStatic<T>(string methodName, params object[] args) => throw new NotSupportedException();
		public T Call<T>(string methodName, params object[] args) => throw new NotSupportedException();
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	/// <summary>Posts a form over HTTP; a coroutine that yields it waits until the answer is in.</summary>
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		public string text { get; private set; } = "";
		public string error { get; private set; }
		public override bool keepWaiting => !done;

		public WWW(string url, WWWForm form) => Post(url, form);

		async void Post(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage answer = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				text = await answer.Content.ReadAsStringAsync();
				if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			done = true;
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
	}
}
