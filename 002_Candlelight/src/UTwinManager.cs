/*
 * Once per second, shows the text of twins whose twinKeys entry equals the whole seconds since
 * startup. twins and twinKeys are parallel arrays.
 */
using UnityEngine;
using System;

public class UTwinManager : MonoBehaviour
{

	public GUIText target;
	public string[] twins = new string[0];
	public float[] twinKeys = new float[0];

	void Start ()
	{
		InvokeRepeating ("TextView", 0, 1);
	}

	void FixedUpdate ()
	{
		
	}


	void TextView ()
	{
		int seconds = Mathf.FloorToInt (Time.realtimeSinceStartup);



		// Only whole-number keys can match: with a key of 3 that text appears once floor(realtime)
		// is 3, and a key of 2.5 never matches. The first matching key wins.
		int foundTime = Array.IndexOf (twinKeys, seconds);
		if (foundTime >= 0){
			target.text = twins[foundTime];
		}
	}

}
