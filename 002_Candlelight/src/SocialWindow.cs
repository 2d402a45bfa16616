/*
 * Base window that shows or hides one root object and holds its tabs and panels. Visibility is the
 * root's active state in every method, and hiding also unchecks every tab toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialWindow : MonoBehaviour
{
    public RectTransform socialWindowVisibleUI;

    public SocialWindowTab[] socialTabs;
    public SocialWindowPanel[] socialPanels;

    public virtual void Show()
    {
        socialWindowVisibleUI.gameObject.SetActive(true);
    }

    /// <summary>
    /// Toggles are unchecked before the root is hidden, so no tab is still marked when the window
    /// is shown again.
    /// </summary>
    public virtual void Hide()
    {
        foreach (SocialWindowTab tab in socialTabs)
            tab.toggle.isOn = false;
        socialWindowVisibleUI.gameObject.SetActive(false);
    }

    public virtual void SetVisible(bool visible)
    {
        if (visible)
            Show();
        else
            Hide();
    }

    public void ToggleVisible()
    {
        SetVisible(!IsVisible());
    }

    public bool IsVisible()
    {
        return socialWindowVisibleUI.gameObject.activeSelf;
    }

    public virtual void HideAllTabs()
    {
        foreach (SocialWindowTab tab in socialTabs)
            tab.Hide();
    }

    /// <summary>
    /// Hides the panels but leaves the tabs and the root as they are.
    /// </summary>
    public virtual void HideAllPanels()
    {
        foreach (SocialWindowPanel panel in socialPanels)
            panel.Hide();
    }
}
