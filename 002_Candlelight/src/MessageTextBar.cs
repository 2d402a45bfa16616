/*
 * Bar for a plain text message that shows the text and dims the background of messages sent by the
 * local player.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class MessageTextBar : MessageBar
{
	public Text messagetext;
	public Image backgroundImage;

	MessageTextProxy messageTextProxy;

	public MessageTextProxy GetMessageTextProxy()
	{
		return messageTextProxy;
	}

	public void SetMessageText(MessageTextProxy messageTextProxy)
	{
		SetMessage(messageTextProxy);
		this.messageTextProxy = messageTextProxy;
		messagetext.text = messageTextProxy.GetMessageText().GetText();

		// Casts directly, so the signature must be a MessageSignaturePlayer. Own messages are
		// dimmed to alpha 128/255.
		if (EredanPlayer.nickname == ((MessageSignaturePlayer)messageTextProxy.GetSignature()).GetPlayerName())
		{
			if(backgroundImage != null){
				backgroundImage.color = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 128 / 255f);
			}
		}
	}
}
