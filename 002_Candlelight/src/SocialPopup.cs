/*
 * Shows a small menu of action buttons. Callers add buttons with AddAction, each built from a
 * prefab under buttonContainer, and ShowPopup activates the panel and its background catcher.
 * Clicking a button runs its callback and then clears and hides the popup. SocialMenu also clears
 * and hides it on every screen switch. Awake sets the static instance.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SocialPopup : MonoBehaviour
{
    static SocialPopup _instance;

    public RectTransform uiPanel;
    public RectTransform buttonContainer;
    public PopupPlayerBackgroundCatcher catcher;

    public RectTransform rectParent;

    public SocialPopupButton socialButtonPrefab;

    public Text titleText;

    private void Awake()
    {
        _instance = this;
    }

    public void SetTitle(string title)
    {
        titleText.text = title;
    }

    /// <summary>
    /// Each click runs the caller's callback first, then removes all buttons and hides the popup.
    /// </summary>
    public void AddAction(string buttonName, Callback clickCallback)
    {
        SocialPopupButton newButton = Object.Instantiate(socialButtonPrefab);
        newButton.transform.SetParent(buttonContainer, false);
        newButton.button.onClick.AddListener(() =>
        {
            clickCallback();
            Clear();
            Hide();
        });
        newButton.buttonLabel.text = buttonName;
    }

    public void Clear()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same during this
        // loop and every child is visited.
        for (int i = 0; i < buttonContainer.childCount; i++)
        {
            Object.Destroy(buttonContainer.GetChild(i).gameObject);
        }
    }

    public void ShowPopup(int nbActions)
    {
        uiPanel.gameObject.SetActive(true);
        catcher.gameObject.SetActive(true);
        float height = socialButtonPrefab.GetComponent<RectTransform>().rect.height * (nbActions + 1);
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectParent, Input.mousePosition, Camera.main, out localPoint);
        localPoint = Input.mousePosition;
    }

    /// <summary>
    /// Hides the catcher and the panel together, the reverse of what ShowPopup activates.
    /// </summary>
    public void Hide()
    {
        catcher.gameObject.SetActive(false);
        uiPanel.gameObject.SetActive(false);
    }

    public static SocialPopup instance
    {
        get { return _instance; }
    }
}
