/*
 * Panel inside a SocialWindow. Showing one first hides every panel of that window, so its siblings
 * close.
 */
using UnityEngine;

public class SocialWindowPanel : MonoBehaviour
{
    public SocialWindow socialWindow;

    public virtual void Show()
    {
        socialWindow.HideAllPanels();
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void SetVisible(bool visible)
    {
        if (visible)
            Show();
        else
            Hide();
    }
}
