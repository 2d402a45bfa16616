/*
 * Asset that holds one prefab reference per popup type, which the Create methods of PopupConnect,
 * PopupCodeGenerated and the other account popups clone.
 */
using UnityEngine;

public class ConnectionPopupTemplate : ScriptableObject
{
	public PopupConnect defaultPopupConnect;
	public PopupCodeGenerated defaultPopupCodeGenerated;
	public PopupConfirmChangeAccount defaultPopupConfirmChangeAccount;
	public PopupEnterCode defaultPopupEnterCode;
	public PopupConfirmDeleteAccount defaultPopupDeleteAccount;

}
