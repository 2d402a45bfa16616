/*
 * Bar for a simple text message whose time, sender name and text come from public fields of the
 * proxy rather than from the signature.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageSimpleTextBar : MessageBar
{
	public Text messagetext;
	public Image backgroundImage;

	MessageSimpleTextProxy messageSimpleTextProxy;

	public MessageSimpleTextProxy GetMessageTextProxy()
	{
		return messageSimpleTextProxy;
	}

	public void SetMessageSimpleText(MessageSimpleTextProxy _messageSimpleTextProxy)
	{
		// Set before SetMessage because SetMessage runs Update, which uses messageTime when it is
		// positive.
		messageTime = _messageSimpleTextProxy.time;
		SetMessage(_messageSimpleTextProxy);
		messageSimpleTextProxy = _messageSimpleTextProxy;
		// Overrides whatever name SetMessage took from the signature.
		sourcePlayerNameText.text = messageSimpleTextProxy.owner;
		messagetext.text = messageSimpleTextProxy.text;
	}
}
