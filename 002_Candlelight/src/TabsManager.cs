using UnityEngine;

public class TabsManager : MonoBehaviour
{

    public CustomButton[] buttons;
    public Transform[] tabs;
    private UnityEngine.UI.Toggle last;

    /// <summary>
    /// The handlers are added on every enable and never removed, so repeated enables stack
    /// duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        foreach (CustomButton b in buttons)
        {
            b.OnClick += delegate (int index) { OnClick(index); };
        }
    }

    /// <summary>
    /// tabs must be at least as long as buttons.
    /// </summary>
    public void OnClick(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i == index)
            {
                tabs[i].gameObject.SetActive(true);
            }
            else
            {
                tabs[i].gameObject.SetActive(false);
            }
        }
    }
}
