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
}
