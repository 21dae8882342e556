// Stand-in for the Unity engine: the host's side of the player loop. A host builds its objects,
// lists its scenes in build order and runs frames; tests start each case from Reset.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroy_queue = new List<Object>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static int frame;

		/// <summary>The scene names in build order.</summary>
		public static List<string> scenes = new List<string>();

		/// <summary>One frame: Start where due, Update on active and enabled behaviours, the coroutines,
		/// then the objects destroyed during the frame.</summary>
		public static void Frame(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			foreach (Behaviour b in Live().Where(b => !b.started))
			{
				b.started = true;
				b.Call("Start");
			}
			foreach (Behaviour b in Live().Where(b => b.started)) b.Call("Update");
			foreach (Routine r in routines.ToArray())
				if (!r.owner || (r.frame != frame && r.Ready() && !r.Step())) routines.Remove(r);
			while (destroy_queue.Count > 0)
			{
				Object o = destroy_queue[0];
				destroy_queue.RemoveAt(0);
				Remove(o);
			}
			Input.EndFrame();
		}

		static List<Behaviour> Live() => objects.Where(o => o.activeInHierarchy)
			.SelectMany(o => o.components.OfType<Behaviour>()).Where(b => b.enabled && b.awake && !b.destroyed).ToList();

		static void Remove(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform) Remove(child.gameObject);
				foreach (Component c in go.components.ToArray()) Remove(c);
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				if (c is Behaviour b && b.awake) b.Call("OnDestroy");
				c.gameObject.components.Remove(c);
			}
			o.destroyed = true;
		}

		/// <summary>Empties the scene and puts time, input, prefs and the active scene back to their start.</summary>
		public static void Reset()
		{
			objects.Clear();
			destroy_queue.Clear();
			routines.Clear();
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.Reset();
			PlayerPrefs.DeleteAll();
			SceneManager.active = default;
		}

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			float until;

			public bool Ready() => !(body.Current is CustomYieldInstruction y && y.keepWaiting) && Time.time >= until;

			public bool Step()
			{
				frame = Host.frame;
				if (!body.MoveNext()) return false;
				until = body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
				return true;
			}
		}
	}
}
