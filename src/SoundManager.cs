/*
 * Plays music and effects through two AudioSources on children named BGM and SE, loading clips by
 * name from Resources/Sound. The methods are static, so an instance must have run Awake before any
 * call. The volumes outlive scene loads.
 */
using UnityEngine;

public sealed class SoundManager : MonoBehaviour {

	static private AudioSource bgmAudioSource;
	static private AudioSource seAudioSource;
	static private float bgmVolume = 1f;
	static private float seVolume = 1f;





	void Awake()
	{

		bgmAudioSource = transform.Find("BGM").GetComponent<AudioSource> ();
		seAudioSource = transform.Find("SE").GetComponent<AudioSource> ();

		// Reapplies the remembered BGM volume to the new source.
		bgmAudioSource.volume = bgmVolume;
	}

	//指定されたファイル名(拡張子不要)のBGMを再生
	static public void PlayBGM(string bgmFileName)
	{

		//音源Load
		bgmAudioSource.clip = Resources.Load ("Sound/BGM/" + bgmFileName) as AudioClip;

		//BGM再生
		bgmAudioSource.Play ();
	}
	
	//再生中のBGMを停止
	static public void StopBGM()
	{

		//BGM停止
		bgmAudioSource.Stop ();
	}
	
	//指定されたファイル名(拡張子不要)のSEを再生
	static public void PlaySE(string seFileName)
	{

		//SE再生
		seAudioSource.PlayOneShot (Resources.Load ("Sound/SE/" + seFileName) as AudioClip, seVolume);
	}

	static public void SetVolumeBGM(float setVolume)
	{

		bgmVolume = setVolume;
		bgmAudioSource.volume = bgmVolume;
	}

	static public void SetVolumeSE(float setVolume)
	{

		//音量設定が変化したときのみ確認音を再生
		if (seVolume != setVolume) {
			// Stored before PlaySE, so the confirmation already plays at the new volume; SE volume
			// is applied per PlayOneShot.
			seVolume = setVolume;
			PlaySE ("ButtonEnter");
		}


	}
}
