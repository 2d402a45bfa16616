/*
 * Serializable pair of an audio clip and a simultaneous-play count.
 */
using UnityEngine;

[System.Serializable]
public class FGAudioClip{
	public AudioClip audioClip;
	public int maxSimultaneous = -1;
}
