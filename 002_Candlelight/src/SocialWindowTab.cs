/*
 * Tab of a SocialWindow whose selection state is a Toggle. Select unchecks the other tabs of the
 * same window and then checks its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialWindowTab : MonoBehaviour
{
    public SocialWindow window;

    public Text titleText;
    public Toggle toggle;

    private void Awake()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetVisible(bool visible)
    {
        if (visible)
            Show();
        else
            Hide();
    }

    public void Select()
    {
        // Walks the window's tab array, skipping itself.
        foreach (SocialWindowTab tab in window.socialTabs)
        {
            if (tab != this)
                tab.Unselect();
        }
        // Setting false and then true makes the toggle's change event fire even when it was
        // already on.
        toggle.isOn = false;
        toggle.isOn = true;
    }

    public void Unselect()
    {
        toggle.isOn = false;
    }

    public void SetSelected(bool selected)
    {
        if (selected)
            Select();
        else
            Unselect();
    }
}
