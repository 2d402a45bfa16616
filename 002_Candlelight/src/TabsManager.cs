using UnityEngine;

public class TabsManager : MonoBehaviour
{

    public CustomButton[] buttons;
    public Transform[] tabs;
    private UnityEngine.UI.Toggle last;

    /// <summary>
    /// The handler is added on every enable, once per button: an earlier one is taken off first.
    /// </summary>
    void OnEnable()
    {
        foreach (CustomButton b in buttons)
        {
            b.OnClick -= OnClick;
            b.OnClick += OnClick;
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
