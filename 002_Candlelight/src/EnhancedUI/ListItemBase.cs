using UnityEngine;
using UnityEngine.Events;

namespace EnhancedUI 
{
    /// <summary>
    /// Each delegate passes the selected item; the variants add one typed argument.
    /// </summary>
    public delegate void ItemSelectedDelegate(ListItemBase listItemBase);
    public delegate void ItemSelectedFloatDelegate(ListItemBase listItemBase, float arg);
    public delegate void ItemSelectedIntDelegate(ListItemBase listItemBase, int arg);
    public delegate void ItemSelectedStringDelegate(ListItemBase listItemBase, string arg);

    // The base of the rows an EnhancedScroller builds; the scroller hands each row its data and hears which one is
    // selected.
    public class ListItemBase : MonoBehaviour
    {
        internal ItemSelectedDelegate selected;

        public virtual void SetData(System.Collections.Hashtable objectData) {}

        protected void Select()
        {
            if (selected != null)
                selected(this);
        }
    }
}
