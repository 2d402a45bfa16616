/*
 * Grows each menu button while the social menu's current panel is in its panels list and shrinks
 * it otherwise, easing its preferred size along a curve. Start also passes popupsParent to the
 * popup manager.
 */
using UnityEngine;

public class MenuAnimations : MonoBehaviour
{
	#region Substruct
	[System.Serializable]
	public class PanelButton
	{
		public GameObject gameobject;
		public int[] panels;

		[HideInInspector]
		public UnityEngine.UI.LayoutElement layoutElement;
		[HideInInspector]
		public float timer;
	}
	#endregion

	#region Private vars
	private int previousOpenPanel = -1;
	#endregion

	#region Public vars
	[Header ("Panel buttons")]
	public PanelButton[] panelButtons;

	[Header ("Popups")]
	public RectTransform popupsParent;
	#endregion

	public AnimationCurve buttonAnimationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public float animationDuration = 1f;
	public Vector2 minSize = new Vector2(128f, 128f);
	public Vector2 maxSize = new Vector2(160f, 140f);

	static bool ContainsInt (int[] _tab, int _val) {
		foreach (int val in _tab) {
			if (val == _val) return true;
		}
        return false;
	}

	void Start ()
    {
		foreach (PanelButton button in panelButtons) {
			button.layoutElement = button.gameobject.GetComponent<UnityEngine.UI.LayoutElement> ();
			button.timer = 0f;
		}

		if (popupsParent != null) {
			PopupManager.instance.SetPopupParent (popupsParent);
		}
	}

	void Update () {
		int currentPanel = SocialMenu.get_Instance().GetCurrentPanel();

        foreach (PanelButton button in panelButtons) {
			//Apply animation
			button.timer += Time.deltaTime * (ContainsInt (button.panels, currentPanel) ? 1 : -1);

			button.timer = Mathf.Clamp (button.timer, 0f, animationDuration);

			float evElement = buttonAnimationCurve.Evaluate (button.timer / animationDuration);

			// The unclamped lerp lets a curve that overshoots 0..1 push sizes past minSize or
			// maxSize. With the default curve at half time, the size is 144 by 134.
			button.layoutElement.preferredWidth = Mathf.LerpUnclamped (minSize.x, maxSize.x, evElement);
			button.layoutElement.preferredHeight = Mathf.LerpUnclamped (minSize.y, maxSize.y, evElement);
		}
	}

}
