/*
 * Popup that downloads an asset bundle, places the prefab of the same name inside its scroll
 * content and resizes itself to fit. Show clones the popup and calls LoadAssetBundle, which looks
 * up the bundle's version and starts the download coroutine; only then is the popup shown. The
 * coroutine waits for the download, places the prefab, hides the loading animation, sizes the
 * popup and points the scroll view at the new content. If the download fails, it closes the popup
 * instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupAssetsBundles : Popup {
	
	public RectTransform popup;
	public Transform content;
	public GameObject loadAnim;
	public FGScrollView scroller;

	/// <summary>
	/// The bundle name must be a key in AssetsBundlesDatas; otherwise the popup closes at once and
	/// nothing is downloaded.
	/// </summary>
	public void LoadAssetBundle(string assetBundleName)
	{
		Dictionary<string, object> assetDatas = AssetsBundlesDatas.instance.GetAllDatas ();

		if (!assetDatas.ContainsKey (assetBundleName))
		{
			Close ();
			return;
		}

		// The stored value must be a boxed int or the unboxing cast throws; it becomes the cache
		// version for the download.
		int version = (int)assetDatas [assetBundleName];

		StartCoroutine (LoadTestBundle (assetBundleName, version));
	}

	private IEnumerator LoadTestBundle (string name,int version) 
	{
		// Any mobile platform picks the android folder; every other platform uses windows.
		string platform = "windows";
		if (Application.isMobilePlatform)
		{
			platform = "android";
		}
		AssetBundle myLoadedAssetBundle = null;
		// Given a version, LoadFromCacheOrDownload reuses a cached copy of that same version
		// instead of downloading again.
		WWW www = WWW.LoadFromCacheOrDownload("http://assets.example/assetsbundles/" + platform + "/" + name + ".unity3d", version);

		yield return www;

		if (www.error != null)
			Debug.LogError(www.error);
		else
			myLoadedAssetBundle = www.assetBundle;

		if (myLoadedAssetBundle == null)
		{
			Debug.Log("Failed to load AssetBundle!");
			Close ();
			yield break;
		}
		GameObject prefab = myLoadedAssetBundle.LoadAsset<GameObject>(name);

		Transform bundleTransform = Instantiate(prefab.transform);
		bundleTransform.SetParent (content , false);
		bundleTransform.localPosition = Vector3.zero;


		loadAnim.SetActive (false);

		// Unloading with false frees the bundle but keeps the instantiated prefab and the assets
		// it uses alive.
		myLoadedAssetBundle.Unload(false);

		// Forces a layout pass so the content's rect reflects the new prefab before its size is
		// read below.
		Canvas.ForceUpdateCanvases ();

		float w = bundleTransform.GetComponent<RectTransform>().rect.width + 100;
		float h = bundleTransform.GetComponent<RectTransform>().rect.height + 200;

		// Pads the content, caps it at the popup parent's size, then applies a floor, so the floor
		// wins over the cap: content 800x400 becomes 900x600, stays under a 1920x1080 parent, then
		// rises to 1400x732.
		w = Mathf.Min (w , PopupManager.instance.popupParent.rect.width);
		h = Mathf.Min (h,PopupManager.instance.popupParent.rect.height);
		
		w = Mathf.Max(w, 1400);
		h = Mathf.Max(h, 732);

		popup.sizeDelta = new Vector2 (w,h);

		// Lays out again so the scroll rect sees the new popup size before the content is
		// assigned.
		Canvas.ForceUpdateCanvases ();

		scroller.GetComponent<ScrollRect> ().content = bundleTransform.GetComponent<RectTransform>();

		scroller.updateIsContentScrollable (1);
		// A normalized position of 1 scrolls the content to its top.
		scroller.GetComponent<ScrollRect> ().verticalNormalizedPosition = 1;
	}

	protected override void Awake ()
	{
		base.Awake ();
	}

	/// <summary>
	/// Empty override: the back button leaves this popup open.
	/// </summary>
	public override void CloseWithBackButton ()
	{}


	public static PopupAssetsBundles Create()
	{
		PopupAssetsBundles popup = Instantiate(OtherPopupTemplateBehaviour.instance.defaultTemplate.defaultAssetBundle);
		popup.name = "Popup Assets Bundles";
		return popup;
	}
	
	public static PopupAssetsBundles Show(string assetBundleName, bool force = false)
	{
		PopupAssetsBundles popup = Create();
		Show (popup, assetBundleName, force);
		return popup;
	}
	
	public static PopupAssetsBundles Show(string assetBundleName, PopupAssetsBundles prefabTemplate, bool force = false)
	{
		PopupAssetsBundles popup = Instantiate(prefabTemplate);
		Show (popup, assetBundleName, force);
		return popup;
	}
	
	private static void Show(PopupAssetsBundles popup, string assetBundleName, bool force)
	{
		popup.LoadAssetBundle (assetBundleName);
		popup.SetForced (force);
		popup.Show ();
	}
}
