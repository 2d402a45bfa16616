/*
 * Color pair that GameServicesLogButton applies to its button when connected or disconnected.
 */
using UnityEngine;

public class ButtonScriptable : ScriptableObject
{
    public Color activeColor;
    public Color inactiveColor;
}
