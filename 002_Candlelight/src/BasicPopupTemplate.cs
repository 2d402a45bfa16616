/*
 * Asset holding one popup prefab per kind; the Create methods shown here instantiate defaultAlert,
 * defaultAlertInputText and defaultAlertMultiText from it.
 */
using UnityEngine;

public class BasicPopupTemplate : ScriptableObject
{
	public PopupConfirm defaultPositiveNegative;
	public PopupConfirm defaultPositiveNegativeLittle;
	public PopupAlert defaultAlert;
	public PopupAlert defaultAlertConfirm;
	public PopupAlert defaultPopupAlertLittle;
	public PopupEnum defaultEnum;
	public PopupBlockAlert defaultBlockAlert;
	public PopupAlertInputText defaultAlertInputText;
	public PopupAlertMultiText defaultAlertMultiText;
}
