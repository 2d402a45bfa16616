/*
 * Publishes an OtherPopupTemplate through a static instance assigned in Awake, so the most
 * recently woken component wins.
 */
using UnityEngine;
using UnityEngine.UI;

public class OtherPopupTemplateBehaviour : MonoBehaviour
{
	public OtherPopupTemplate defaultTemplate;
	
	private static OtherPopupTemplateBehaviour _instance;
	
	void Awake ()
	{
		_instance = this;
	}
	
	public static OtherPopupTemplateBehaviour instance
	{
		get
		{
			return _instance;
		}
	}
}
