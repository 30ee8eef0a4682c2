/*
 * Plays a fixed set of clips through static calls routed to the most recently enabled instance,
 * mapping each SoundClip to an AudioSource field. Play returns the clip length, or 0 when no
 * instance or source exists. FadeOut lowers one source's volume by 10 percent per frame in a
 * coroutine. Playing that same source again cancels the fade and restores full volume.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
	public AudioSource blockInPlace;
	public AudioSource guide;
	public AudioSource menuClick;
	public AudioSource victory;
	public AudioSource walk;
	public AudioSource fart;

	private AudioSource fadeOut;

	private static SoundManager _instance = null;
	
	void OnEnable()
	{
		_instance = this;
	}

	void OnDisable()
	{
		_instance = null;
	}
	
	public static float Play(SoundClip clip)
	{
		if (_instance == null)
			return 0;

		AudioSource source = _instance.SourceForClip(clip);
		
		if(source == _instance.fadeOut)
		{
			_instance.StopCoroutine("FadeOut");
			_instance.fadeOut = null;
		}

		if (source != null)
		{
			source.volume = 1;
			source.Play();
			
			return source.clip.length;
		}
		else
		{
			return 0f;
		}
	}

	public static void Stop(SoundClip clip)
	{
		if (_instance == null)
			return;

		if (clip == SoundClip.Guide)
		{
			if (_instance.guide.isPlaying)
				_instance.guide.Stop();
		}
	}

	public static void FadeOut(SoundClip clip)
	{
		if (_instance == null)
			return;

		_instance.StopCoroutine ("FadeOut");
		_instance.fadeOut = _instance.SourceForClip (clip);

		if (_instance.fadeOut != null)
			_instance.StartCoroutine ("FadeOut");
	}

	private IEnumerator FadeOut()
	{
		// The fade stops when the source stops playing or its volume reaches 0. After n frames the
		// volume is 0.9^n, so about 22 frames bring it to roughly 0.1.
		while (fadeOut.isPlaying && fadeOut.volume > 0)
		{
			fadeOut.volume *= 0.9f;
			fadeOut.volume = Mathf.Clamp01(fadeOut.volume);
			yield return new WaitForEndOfFrame();
		}
	}

	AudioSource SourceForClip(SoundClip clip)
	{
		switch (clip)
		{
			case SoundClip.BlockInPlace: return blockInPlace;
			case SoundClip.Guide: return guide;
			case SoundClip.MenuClick: return menuClick;
			case SoundClip.Victory: return victory;
			case SoundClip.Walk: return walk;
			case SoundClip.Fart: return fart;
			default: return null;
		}
	}
}
