/*
 * Awake makes the newest player the static current one and gives it a looping BGM source and a
 * one-shot SE source. Every static method acts on current, so one player must be alive when they
 * are called.
 */
using UnityEngine;

// 場景的音效播放器：每個場景各有一個，持有該場景的背景音樂與音效
public class AudioPlayer : MonoBehaviour
{
	private static AudioPlayer current;

	[Header("背景音樂")]
	public AudioClip[] bgm;

	[Header("音效")]
	public AudioClip[] se;

	private AudioSource bgmSource;
	private AudioSource seSource;

	void Awake()
	{
		current = this;
		bgmSource = gameObject.AddComponent<AudioSource>();
		bgmSource.loop = true;
		seSource = gameObject.AddComponent<AudioSource>();
	}

	void OnDestroy()
	{
		// Clears current only if no newer player's Awake has already replaced it.
		if (current == this)
			current = null;
	}

	public static void PlayBGM()
	{
		PlayBGM(0);
	}

	public static void PlayBGM(int id)
	{
		current.bgmSource.clip = current.bgm[id];
		current.bgmSource.Play();
	}

	public static void PlaySE(int id)
	{
		PlaySE(current.se[id]);
	}

	public static void PlaySE(AudioClip clip)
	{
		current.seSource.PlayOneShot(clip);
	}

	public static void Stop()
	{
		current.bgmSource.Stop();
	}

	public static void SetVolume(float volume)
	{
		current.bgmSource.volume = volume;
	}
}
