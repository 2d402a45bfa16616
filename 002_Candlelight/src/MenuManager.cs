/*
 * The static ChangeMenu shows the menu at the given index and hides every other one; an index
 * outside the array hides them all.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public Transform[] menus;

    static MenuManager instance;

    void Awake()
    {
        instance = this;
    }

    public static void ChangeMenu(int id)
    {
        for (int i = 0; i < instance.menus.Length; i++)
        {
            if (i != id)
            {
                instance.menus[i].gameObject.SetActive(false);
            }
            else
            {
                instance.menus[i].gameObject.SetActive(true);
            }
        }
    }
}
