/*
 * Keeps one static handle to the menu object, hidden in Awake, so any code can toggle it through
 * SetEnabled.
 */
using UnityEngine;

public class SocialNavigationMenu : MonoBehaviour
{
    private static GameObject myGameObject;
    
        // Use this for initialization
        void Awake ()
        {
        myGameObject = this.gameObject;
        SetEnabled(false);
        }   
    
        public static void SetEnabled( bool _enabled )
        {
        SocialNavigationMenu.myGameObject.SetActive(_enabled);      
        }
}
