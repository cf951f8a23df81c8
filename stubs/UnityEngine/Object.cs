// Stands in for the Unity engine: objects, components and the scene they live in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Only the original's own components are copied, field by field, without child objects and
		/// without remapping references. Unity also clones the children.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = new GameObject(original.name);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = original.transform.localScale;
			copy.tag = original.tag;
			copy.SetActive(original.activeSelf);
			foreach (Component c in original.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, f.GetValue(c));
				copy.Attach(n);
			}
			return copy;
		}

		/// <summary>
		/// Only a GameObject is destroyed here, at the end of the frame. A Component passed in is
		/// ignored, whereas Unity removes it.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go) PlayerLoop.removals.Add(go);
		}

		/// <summary>
		/// A Component passed here is ignored, whereas Unity keeps its GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (target is GameObject go) go.kept = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { }

		private GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (inScene) PlayerLoop.objects.Add(this);
		}

		// A prefab: kept out of the scene, only copied into it by Instantiate.
		public static GameObject Prefab(string name) { return new GameObject(name, false); }

		internal bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (c is T t) return t;
			return null;
		}

		public T[] GetComponents<T>() where T : class
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T t) found.Add(t);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			if (!activeInHierarchy) return found.ToArray();
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children)
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in PlayerLoop.objects)
				if (go.name == name && go.activeInHierarchy && !go.destroyed) return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = this, routine = routine };
			PlayerLoop.Step(c);
			return c;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float wakeTime;
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();
		private Transform _parent;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}
	}
}
