/*
 * Reads a player token from a text file on Android storage into the static token, so the token and
 * the tokenExists flag are shared by all instances.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class TokenLoader : MonoBehaviour {

	public string androidPath = "/sdcard/Android/data/air.com.evlanor.eredanbattle/files/player_token.txt";
	public string iOSKeychainGroup = "XXXXXXXXXX.Arena";
	public string iOSKeychainKey = "player_token";

	public string forceToken = string.Empty;

	public static bool tokenExists = false;
	public Text textResult;

	private void LoadTokenAndroid()
	{
		if (File.Exists (androidPath))
		{
			// This is the only place that sets tokenExists, and only to true, so once a file has
			// been read later calls keep returning true.
			tokenExists = true;
			token = File.ReadAllText(androidPath,System.Text.Encoding.UTF8);
		}
	}
	
	public void testLoadToken()
	{
		if (LoadToken ())
			textResult.text = "token:" + TokenLoader.token;
		else
			textResult.text = "load error";
	}
	
	public bool LoadToken()
	{

		this.LoadTokenAndroid ();


		return tokenExists;
	}

	public static string token = string.Empty;

}
