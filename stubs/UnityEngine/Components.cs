// Stands in for the Unity engine: the built-in components the game uses.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1, 1, 1, 1);
		public Sprite sprite;
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime;
	}

	public class Animator : Component
	{
		// The clip length the prefab sets.
		public float length = 1f;
		internal float startTime;
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// normalizedTime here is the seconds since the Animator woke divided by length,
			// whatever the state or layer. Unity reports the progress of the current state.
			return new AnimatorStateInfo { normalizedTime = (Time.time - startTime) / length };
		}
	}

	public class AudioSource : Component
	{
		// Names of the clips played, for the host to show.
		public static readonly List<string> played = new List<string>();
		public AudioClip clip;

		public void Play() { played.Add(clip != null ? clip.name : name); }

		public void Stop() { }
	}

	public class Collider2D : Component { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}
}

namespace UnityEngine.UI
{
	public class Toggle : Component { public bool isOn; }

	public class Slider : Component { public float value; }

	public class Image : Component { public Sprite sprite; }

	public class Text : Component { public string text = ""; }
}
