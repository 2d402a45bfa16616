/*
 * Forwards play requests by name or index to SoundManager.instance.
 */
using UnityEngine;

public class SoundPrefab : MonoBehaviour {

	public void PlaySound(string _name)
	{
		SoundManager.instance.PlaySound (_name);
	}

	public void PlaySound(int _id)
	{
		SoundManager.instance.PlaySound (_id);
	}
}
