/*
 * Singleton component that builds gateway URLs, starts requests as coroutines and keeps the
 * session cookies the server sets. Request picks http or https from useHttps and the host, creates
 * a GatewayRequest and starts a coroutine that waits on it. Cookies from responses are merged into
 * a dictionary under cookieLock, rebuilt into one key=value string and saved to PlayerPrefs, which
 * Awake reads back on the next launch.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;

// class to manage GatewayGTP lifetime, timeouts, retry and so on
public class GatewayHTTP : MonoBehaviour
{
	public const string MESSAGE_PARAMETER_HANDLER = "h";
	public const string MESSAGE_PARAMETER_COMMAND = "c";
	public const string MESSAGE_PARAMETER_DATA = "d";
	
	private static GatewayHTTP _instance = null;
	
	/// <summary>
	/// The host is copied from Global.urlroot when the component is created, so later changes to
	/// Global.urlroot do not reach it.
	/// </summary>
	string host = Global.urlroot;
	public string gatewayRelativePath = "gateway.php";
	public bool useHttps = true;
	
	object cookieLock = new object();
	Dictionary<string, string> cookies = new Dictionary<string, string>();
	string cookiesKeyValueString = string.Empty;
	
	void Awake() {
		
		// Only the first instance survives; a later copy destroys its own GameObject before
		// loading cookies, so Instance keeps pointing at the first.
		if (_instance != null) {
			// avoid duplicates
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		
		LoadCookiesFromStorage();
	}
	
	public GatewayRequest Request(string handler, string command, JSONArray data = null) {
		string url;
		if(useHttps) {
			if(host.StartsWith("localhost") || host.StartsWith("127.0.0.1")) {
				// localhost + https is overkill
				url = "http://"+host+gatewayRelativePath;
			}
			else {
				url = "https://"+host+gatewayRelativePath;
			}
		} else {
			url = "http://"+host+gatewayRelativePath;
		}
		
		
		GatewayRequest request = new GatewayRequest(url, handler, command, data);
		StartCoroutine(RoutineProcessRequest(request));
		return request;
	}

	IEnumerator RoutineProcessRequest(GatewayRequest request) {
		// Yielding the request waits until it completes before its response is read.
		yield return request;
		GatewayResponse response = request.GetResponse();
    }

	
	
	//// Cookie functions needed for PHP Sessions
	
	public string GetCookies()
	{
		// Reads and writes of the cookie string share cookieLock.
		lock(cookieLock)
		{
			return cookiesKeyValueString;
		}
	}
	
	
	
	/** 
	 * Parsing WWWObject and saving cookies
	 */
	public void SaveNewCookies(WWW unityRequest){
		// A response with no Set-Cookie header yields null and leaves the stored cookies
		// unchanged.
		Dictionary<string, string> newCookies = parseNewCookies(unityRequest);
		if(newCookies != null)
		{
			lock(cookieLock)
			{	
				foreach(KeyValuePair<string, string> e in newCookies)
				{
					// Path, expires, domain and max-age are attributes, not cookies, so they are skipped.
					if (IsReservedCookieName(e.Key))
						continue;
					// Add or replace existing key
					cookies[e.Key] = e.Value;
				}
				
				// Rebuilding and saving inside the lock keeps GetCookies from seeing a half-merged
				// set.
				regenerateCookiesString();
				saveCookiesStringToStorage();
			}
		}
		
	}
	
	
	Dictionary<string, string> parseNewCookies(WWW unityRequest)
	{
		Dictionary<string, string> serverResponseHeaders = unityRequest.responseHeaders;
		if(serverResponseHeaders != null && serverResponseHeaders.ContainsKey("Set-Cookie"))
		{
			Dictionary<string, string> collectedCookies = new Dictionary<string, string>();
			string responseCookiesString = serverResponseHeaders["Set-Cookie"];
			// The header is split on ';' and each pair at its first '=', so a value keeps any '=' it
			// holds. Keys are trimmed of the space after ';'.
			string[] pairs = responseCookiesString.Split(new char[]{';'});
			foreach(string pair in pairs)
			{	
				string[] kvs = pair.Split(new char[]{'='}, 2);
				if (kvs.Length < 2)
					continue;
				collectedCookies[kvs[0].Trim()] = kvs[1];
			}
			return collectedCookies;
		}	
		return null;
	}
	
	bool IsReservedCookieName(string cookieName)
	{
		switch(cookieName.ToLowerInvariant())
		{
			case "path": case "expires": case "domain": case "max-age": return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Entries are joined with a bare semicolon, so a=1 and b=2 become a=1;b=2, in the dictionary's
	/// enumeration order.
	/// </summary>
	void regenerateCookiesString()
	{
		string newCookiesString = string.Empty;
		foreach(KeyValuePair<string, string> e in cookies)
		{
			if(newCookiesString.Length > 0) {
				newCookiesString += ";";
			}
			newCookiesString += e.Key + "="+ e.Value;
		}
		cookiesKeyValueString = newCookiesString;
	}
	
	void LoadCookiesFromStorage()
	{
		// The stored text has the key=value;key=value form written by saveCookiesStringToStorage,
		// and each pair splits at its first '='.
		string playerPrefString = PlayerPrefs.GetString("HTTP_COOKIES");
		if(playerPrefString != null && playerPrefString.Length > 0)
		{
			cookiesKeyValueString = playerPrefString;
			
			string[] pairs = playerPrefString.Split(new char[]{';'});
			cookies = new Dictionary<string, string>();
			foreach(string pair in pairs)
			{	
				string[] kvs = pair.Split(new char[]{'='}, 2);
				cookies[kvs[0]] = kvs[1];
			}
			// Rebuilding after parsing makes cookiesKeyValueString match the dictionary instead of
			// the raw stored text.
			regenerateCookiesString();
		}
	}
	
	void saveCookiesStringToStorage()
	{
		PlayerPrefs.SetString("HTTP_COOKIES", cookiesKeyValueString);
	}
	
	/// <summary>
	/// Null until a GatewayHTTP component has run Awake.
	/// </summary>
	public static GatewayHTTP Instance
	{
		get
		{
			return _instance;
		}
	}
	
}
