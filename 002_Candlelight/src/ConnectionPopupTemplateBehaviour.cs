/*
 * Exposes a ConnectionPopupTemplate through a static instance set in Awake; the last component to
 * wake wins, and instance is null before any has woken.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionPopupTemplateBehaviour : MonoBehaviour
{
	public ConnectionPopupTemplate defaultTemplate;
	
	private static ConnectionPopupTemplateBehaviour _instance;
	
	void Awake ()
	{
		_instance = this;
	}
	
	public static ConnectionPopupTemplateBehaviour instance
	{
		get
		{
			return _instance;
		}
	}
}
