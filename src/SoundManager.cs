using UnityEngine;

/// <summary>
/// Sound effects: each plays on its own AudioSource object that removes itself when the clip
/// ends. Volume and pitch apply to every effect started afterwards; music is the looping sources.
/// </summary>
public static class SoundManager
{
	static float volume = 1f;
	static float musicVolume = 1f;
	static float pitch = 1f;

	public static AudioClip Load(string name)
	{
		return Resources.Load("Audio/" + name, typeof(AudioClip)) as AudioClip;
	}

	public static void LoadToPlayAudio(string name)
	{
		SingletonClass<AssetUpdateManager<AudioClip>>.instance.LoadSoundClipAsset(SingletonBehavior<AssetUpdateCollection>.instance, "Audio/" + name, name);
	}

	public static AudioSource PlaySFX(AudioClip clip)
	{
		return PlaySFX(clip, Vector3.zero);
	}

	public static AudioSource PlaySFX(AudioClip clip, Vector3 position)
	{
		if (clip == null)
			return null;
		GameObject go = new GameObject("SFX_" + clip.name);
		go.transform.position = position;
		return play(go, clip, false);
	}

	public static AudioSource PlaySFX(AudioClip clip, bool loop)
	{
		AudioSource source = PlaySFX(clip);
		if (source != null)
			source.loop = loop;
		return source;
	}

	/// <summary>
	/// Plays on the given object's own AudioSource (added when missing); the object stays.
	/// </summary>
	public static AudioSource PlaySFX(GameObject owner, AudioClip clip)
	{
		if (clip == null)
			return null;
		return play(owner, clip, true);
	}

	static AudioSource play(GameObject go, AudioClip clip, bool keep)
	{
		AudioSource source = go.GetComponent<AudioSource>();
		if (source == null)
			source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
		if (!keep)
			Object.Destroy(go, clip.length);
		return source;
	}

	public static void StopSFX()
	{
		foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
		{
			if (!source.loop)
				source.Stop();
		}
	}

	/// <summary>
	/// Stops the sound of a GameObject or of an AudioSource.
	/// </summary>
	public static void StopSFXObject(Object target)
	{
		AudioSource source = target as AudioSource;
		if (source == null && target is GameObject)
			source = (target as GameObject).GetComponent<AudioSource>();
		if (source != null)
			source.Stop();
	}

	public static void SetVolume(float value)
	{
		volume = value;
	}

	public static void SetVolumeMusic(float value)
	{
		musicVolume = value;
		foreach (AudioSource source in Object.FindObjectsOfType(typeof(AudioSource)))
		{
			if (source.loop)
				source.volume = musicVolume;
		}
	}

	public static void SetPitch(float value)
	{
		pitch = value;
	}
}
