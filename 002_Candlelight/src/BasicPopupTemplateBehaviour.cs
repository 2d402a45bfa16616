/*
 * Publishes the popup template asset through a static instance that each Awake overwrites, so the
 * last one to wake wins.
 */
using UnityEngine;

public class BasicPopupTemplateBehaviour : MonoBehaviour 
{
	public BasicPopupTemplate defaultTemplate;

	static BasicPopupTemplateBehaviour _instance;
	void Awake()
	{
		_instance = this;
	}
	
	public static BasicPopupTemplateBehaviour instance
	{
		get { return _instance; }
	}
}
