/*
 * Scene audio player that keeps a static instance, plays named or indexed clips from its inspector
 * list through one AudioSource, and sets the global listener volume. On Awake it restores a saved
 * volume from PlayerPrefs and shows the on or off button to match.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

	private static SoundManager _instance = null;
	public static SoundManager instance {
		get { return _instance;}
	}

	[System.Serializable]
	public class SoundInfo
	{
		public string name;
		public AudioClip clip;
	}

	public SoundInfo[] Sounds;
	public AudioSource Source;

	//SoundManager settings
	public GameObject buttonON;
	public GameObject buttonOFF;
	public float CurrentVolume;

	void Awake()
	{
		_instance = this;

		CurrentVolume = AudioListener.volume;
		if(PlayerPrefs.HasKey("volume"))
		{
			float t_volume = PlayerPrefs.GetFloat("volume");
			SetVolume (t_volume);
			buttonON.SetActive (t_volume > 0);
			buttonOFF.SetActive (t_volume <= 0);
		}
	}

	#region
	public static void Play( string _name )
	{
		// Every entry with a matching name plays, so a duplicated name plays more than once and an
		// unknown name plays nothing.
		for(int i=0; i<instance.Sounds.Length; ++i)
		{
			if( instance.Sounds[i].name == _name )
			{
				Play(i);
			}
		}
	}

	public static void Play( int _id )
	{
		if( _id >= 0 && _id < instance.Sounds.Length )
			instance.PlaySound( _id );
	}
	#endregion

	public void PlaySound( int _id )
	{
		Source.PlayOneShot( Sounds[_id].clip );
	}

	public void PlaySound( string _name)
	{
		for(int i=0; i<Sounds.Length; ++i)
		{
			if( Sounds[i].name == _name )
				PlaySound(i);
		}
	}

	//SoundManager settings
	public void SetVolume(float _volume)
	{
		// The value is also saved, so the next Awake restores it.
		CurrentVolume = AudioListener.volume = _volume;
		PlayerPrefs.SetFloat ("volume", _volume);
	}
	//SoundManager settings
}
