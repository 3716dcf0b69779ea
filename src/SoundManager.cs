using UnityEngine;

/// <summary>
/// Plays the BGM (Resources Sound/BGM&lt;n&gt;, looped) and the sound effects (Sound/SE&lt;n&gt;) at
/// the volumes of its SoundVolume.
/// </summary>
public class SoundManager : SMonoBehaviour<SoundManager>
{
	public SoundVolume volume = new SoundVolume();
	AudioSource bgm;
	AudioSource se;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		bgm = gameObject.AddComponent<AudioSource>();
		bgm.loop = true;
		se = gameObject.AddComponent<AudioSource>();
	}

	public void PlayBGM(int n)
	{
		bgm.clip = Resources.Load<AudioClip>("Sound/BGM" + n);
		bgm.volume = volume.BGM;
		bgm.mute = volume.Mute;
		bgm.Play();
	}

	public void PlaySE(int n)
	{
		se.volume = volume.SE;
		se.mute = volume.Mute;
		se.PlayOneShot(Resources.Load<AudioClip>("Sound/SE" + n));
	}
}
