using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public partial class FGSoundManager : MonoBehaviour
{

	private static FGSoundManager _instance;

	public static FGSoundManager instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Play allows an audio source to start again while its counter is at most this value, so up to
	/// this many plus one copies can overlap.
	/// </summary>
	public int nbSimultaneousPerAudioSource = 5;
	public int nbSimultaneousGlobal = 10;
	void Awake()
	{
		//If we are not the _instance, destroy ourselves.
		if (instance != null)
		{
			if (instance != this)
			{
				//Destroy the game object to which we are now attached, ie we disappear
				Destroy(gameObject);
			}
			return;
		}
		_instance = this;
		//If this GameObject is the root of the GameObject hierarchy.
		if (transform.root == transform)
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}

	#region Management
	private Dictionary<string, int> audioCounters = new Dictionary<string, int>();
	private int globalCounter = 0;
	private int resetCount = 0;

	/// <summary>
	/// Frees every slot; the CoroutineWaitEndPlay calls still pending then give nothing back.
	/// </summary>
	public void Reset()
	{
		audioCounters.Clear();
		globalCounter = 0;
		resetCount++;
	}
	#endregion

	#region Generics
	public void Play(string audioSourceName)
	{
		if (globalCounter >= nbSimultaneousGlobal)
		{
			return;
		}
		int currentCounter = 0;
		audioCounters.TryGetValue(audioSourceName, out currentCounter);
		if (currentCounter > nbSimultaneousPerAudioSource)
		{
			return;
		}

		Transform soundTransform = GameObject.Find("Sounds").transform.Find(audioSourceName);
		if (soundTransform == null)
		{
			Debug.LogError("FGSoundManager Play - sound not exist in scene  : " + audioSourceName);
			return;
		}
		currentCounter++;
		globalCounter++;

		audioCounters[audioSourceName] = currentCounter;
		AudioSource audioSource = soundTransform.GetComponent<AudioSource>();
		audioSource.Play();

		StartCoroutine(CoroutineWaitEndPlay(audioSourceName, audioSource.clip));

	}

	private AudioSource currentAudioSourceMusic;
	#endregion

	#region Musics
	public void PlayMusic(AudioClip clip)
	{
		PlayMusic(clip.name, 0.0f, null);
	}

	public void PlayMusic(AudioSource source)
	{
		PlayMusic(source, 0.0f, null);
	}

	

	public void PlayMusic(AudioSource audioSource, float fadeTime, CoroutineFadeEnd callback = null)
	{
		
		// With no current music, or this one already current, there is no fade, so fadeTime and
		// callback are ignored.
		if (currentAudioSourceMusic == null || currentAudioSourceMusic == audioSource)
		{
			audioSource.Play();
		}
		else
		{

			StartCoroutine(CoroutineFade(currentAudioSourceMusic, audioSource, fadeTime, callback));
		}

		currentAudioSourceMusic = audioSource;
	}

	public delegate void CoroutineFadeEnd();
	public void PlayMusic(string audioSourceName)
	{
		PlayMusic(audioSourceName, 0.0f, null);
	}

	public void PlayMusic(string audioSourceName, float fadeTime, CoroutineFadeEnd callback = null)
	{
		Transform soundTransform = GameObject.Find("Sounds").transform.Find(audioSourceName);
		if (soundTransform == null)
		{
			Debug.LogError("FGSoundManager Play - sound not exist in scene  : " + audioSourceName);
			return;
		}
		AudioSource audioSource = soundTransform.GetComponent<AudioSource>();
		PlayMusic(audioSource, fadeTime, callback);
	}
	/// <summary>
	/// Runs a coroutine that simultaneously fades one sound source out 
	/// while fading another one in
	/// </summary>
	/// <param name="currentAudioSource">AudioSource that is currently playing</param>
	/// <param name="nextAudioSource">AudioSource to fade in</param>
	/// <param name="duration">Fade time in seconds</param>
	IEnumerator CoroutineFade(AudioSource currentAudioSource, AudioSource nextAudioSource, float duration, CoroutineFadeEnd callback = null)
	{

		// Get the (realtime) time that the fade begins and when it should end
		float startTime = Time.realtimeSinceStartup;
		float endTime = startTime + duration;

		// If the audio source is not playing, start it playing 
		if (!nextAudioSource.isPlaying)
		{
			nextAudioSource.Play();
		}

		// Store the volumes of the audio sources
		float currentAudioStartVolume = currentAudioSource.volume;
		float nextAudioStartVolume = nextAudioSource.volume;

		// Equal to nextAudioStartVolume, so the fade-in adds nothing and the incoming volume stays
		// where it was.
		float startMaxMusicVolume = nextAudioSource.volume;
		while (Time.realtimeSinceStartup < endTime)
		{
			if (currentAudioSource != null && nextAudioSource != null)
			{
				 
				// Fraction of the fade done, 0 to 1; e.g. 0.5 s into a 2 s fade gives 0.25, so the
				// outgoing source sits at 75% of its start volume.
				float deltaPercent = (Time.realtimeSinceStartup - startTime) / duration;
				float currentAudioDeltaVolume = deltaPercent * currentAudioStartVolume;
				float nextAudioDeltaVolume = deltaPercent * (startMaxMusicVolume - nextAudioStartVolume);
				// Fade one audio source out and the other in
				currentAudioSource.volume = Mathf.Clamp01(currentAudioStartVolume - currentAudioDeltaVolume);
				nextAudioSource.volume = Mathf.Clamp01(nextAudioDeltaVolume + nextAudioStartVolume);
			}
			yield return null;
		}
		if (currentAudioSource != null)
		{
			currentAudioSource.Stop();
			currentAudioSource.timeSamples = 0;
			currentAudioSource.volume = currentAudioStartVolume;
		}

		if (nextAudioSource != null)
		{
			nextAudioSource.volume = nextAudioStartVolume;
		}
		if(callback != null)
		{
			callback();
		}

	}

	public void Stop(string audioSourceName)
	{
		Transform soundTransform = GameObject.Find("Sounds").transform.Find(audioSourceName);
		if (soundTransform == null)
		{
			Debug.LogError("FGSoundManager Play - sound not exist in scene  : " + audioSourceName);
			return;
		}
		AudioSource audioSource = soundTransform.GetComponent<AudioSource>();
		audioSource.Stop();
	}
	#endregion

	#region Sth
	public void PlayOneShot(string audioSourceName)
	{
		if (globalCounter >= nbSimultaneousGlobal)
		{
			return;
		}
		int currentCounter = 0;
		audioCounters.TryGetValue(audioSourceName, out currentCounter);
		// Limits PlayOneShot to two overlapping plays per source.
		if (currentCounter > 1)
		{
			return;
		}

		Transform soundTransform = GameObject.Find("Sounds").transform.Find(audioSourceName);
		if (soundTransform == null)
		{
			Debug.LogError("FGSoundManager Play - sound not exist in scene  : " + audioSourceName);
			return;
		}
		currentCounter++;
		globalCounter++;
		audioCounters[audioSourceName] = currentCounter;
		AudioSource audioSource = soundTransform.GetComponent<AudioSource>();
		audioSource.PlayOneShot(audioSource.clip);

		StartCoroutine(CoroutineWaitEndPlay(audioSourceName, audioSource.clip));
	}

	public void StopAll(string audioSourceName)
	{
		Transform soundTransform = GameObject.Find("Sounds").transform.Find(audioSourceName);
		if (soundTransform == null)
		{
			Debug.LogError("FGSoundManager Play - sound not exist in scene  : " + audioSourceName);
			return;
		}
		AudioSource audioSource = soundTransform.GetComponent<AudioSource>();
		// Toggling the component off and on stops all its sounds, including PlayOneShot ones that
		// Stop does not end.
		audioSource.enabled = false;
		audioSource.enabled = true;


	}

	#endregion

	/// <summary>
	/// Gives the slot back once the clip length has passed in real time, as the sound plays even
	/// while the time scale is 0; a Reset meanwhile has already freed it.
	/// </summary>
	private IEnumerator CoroutineWaitEndPlay(string audioSourceName, AudioClip clip)
	{
		int reset = resetCount;
		yield return new WaitForUnscaledSeconds(clip.length);
		if (reset != resetCount) yield break;
		audioCounters[audioSourceName] = audioCounters[audioSourceName] - 1;
		globalCounter--;
	}





}
