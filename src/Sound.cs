/*
 * Plays and stops sounds by name. Each sound gets its own child AudioSource, made on first use
 * with the clip Resources.Load finds under that name. playSound does nothing while sound is off,
 * but stopSound always stops. control is the Sound that woke last.
 */
using UnityEngine;

public class Sound : MonoBehaviour {

	public static Sound control;

	void Awake () {
		control = this;
	}

	public void playSound(string name)
	{
		if (Settings.control.IsSoundOn)
			getSource(name).Play();
	}

	public void stopSound(string name)
	{
		getSource(name).Stop();
	}

	// One AudioSource a sound, on a child object named after it.
	private AudioSource getSource(string name)
	{
		foreach (AudioSource source in gameObject.GetComponentsInChildren<AudioSource>())
		{
			if (source.name == name)
				return source;
		}
		GameObject obj = new GameObject(name);
		obj.transform.parent = transform;
		AudioSource newSource = obj.AddComponent<AudioSource>();
		newSource.clip = (AudioClip)Resources.Load(name, typeof(AudioClip));
		return newSource;
	}
}
