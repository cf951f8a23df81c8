// Stands in for the Unity engine: the player loop that wakes, starts and updates the scene
// each frame, runs coroutines and triggers, and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> removals = new List<GameObject>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly HashSet<Component> woken = new HashSet<Component>();
		private static readonly HashSet<Component> started = new HashSet<Component>();
		private static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingScene;

		public static string activeScene { get; private set; }

		public static void AddScene(string name, Action builder) { scenes[name] = builder; }

		public static void Frame()
		{
			Time.time += Time.deltaTime;
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				foreach (GameObject go in objects.Where(o => !o.kept).ToList()) Remove(go);
				activeScene = name;
				scenes[name]();
			}
			// Awake and Start reach every new component, even on inactive objects. Unity waits
			// until the object is active.
			for (List<Component> fresh; (fresh = Live().Where(c => !woken.Contains(c)).ToList()).Count > 0;)
				foreach (Component c in fresh)
				{
					woken.Add(c);
					if (c is Animator a) a.startTime = Time.time;
					Call(c, "Awake");
				}
			foreach (Component c in Live().Where(c => !started.Contains(c)).ToList())
			{
				started.Add(c);
				Call(c, "Start");
			}
			foreach (Component c in Live().ToList())
				if (c.gameObject.activeInHierarchy && !c.destroyed) Call(c, "Update");
			foreach (Coroutine co in coroutines.ToList())
				if (co.wakeTime <= Time.time && coroutines.Remove(co)) Step(co);
			Triggers();
			foreach (GameObject go in removals.ToList()) Remove(go);
			removals.Clear();
		}

		private static IEnumerable<Component> Live()
		{
			return objects.Where(o => !o.destroyed).SelectMany(o => o.components);
		}

		private static void Call(Component c, string method)
		{
			MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if (m != null) m.Invoke(c, null);
		}

		// Runs a coroutine up to its next yield; a WaitForSeconds sets when it goes on.
		internal static void Step(Coroutine co)
		{
			if (co.owner.destroyed || !co.routine.MoveNext()) return;
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.wakeTime = Time.time + (wait != null ? wait.seconds : 0f);
			coroutines.Add(co);
		}

		/// <summary>
		/// Any two overlapping active boxes call OnTriggerEnter2D once per contact. Unity also
		/// needs isTrigger and a Rigidbody2D, and it calls an exit method as well.
		/// </summary>
		private static void Triggers()
		{
			List<BoxCollider2D> boxes = Live().OfType<BoxCollider2D>().Where(b => b.gameObject.activeInHierarchy).ToList();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider2D a = boxes[i], b = boxes[j];
					Vector3 pa = a.transform.position, pb = b.transform.position;
					bool overlap = Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2 && Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2;
					if (!overlap) touching.Remove((a, b));
					else if (touching.Add((a, b)))
					{
						Enter(a.gameObject, b);
						Enter(b.gameObject, a);
					}
				}
		}

		private static void Enter(GameObject go, Collider2D other)
		{
			foreach (Component c in go.components.ToList())
			{
				MethodInfo m = c.GetType().GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) m.Invoke(c, new object[] { other });
			}
		}

		private static void Remove(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToList()) Remove(child.gameObject);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
			coroutines.RemoveAll(co => co.owner.destroyed);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { PlayerLoop.pendingScene = sceneName; }
	}
}
