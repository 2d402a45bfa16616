/*
 * Row for a request for an entity's fragments ("seals"): it shows the request's progress, how many
 * the local player owns, and a donate button. SetMessageRequestEntity fills everything once,
 * starting the progress bar one unit below the received count. The per-frame Update then animates
 * the bar up to the true value and polls the player's fragment count. Donate checks the donation
 * limit, stock and ownership before sending the give request.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageRequestEntityBar : MessageBar {
	public Image backgroundImage;
	public Text amountText;
	public Text progressionText;
	public Text descriptionText;
	public AsyncImage entityImage;
	public Image progressImage;
	public Button donateButton;

	private MessageRequestEntityProxy messageRequestEntityProxy;
	/// <summary>
	/// Target fill fraction, received over expected, clamped to 0..1.
	/// </summary>
	private float progression;
	/// <summary>
	/// Currently displayed fill fraction; Update moves it toward progression.
	/// </summary>
	private float shownProgression;
	private int previousAmount;
	public float fillSpeed = 1.0f;

	public MessageRequestEntityProxy GetMessageRequestEntityProxy() {
		return messageRequestEntityProxy;
	}

	public void SetMessageRequestEntity(MessageRequestEntityProxy messageRequestEntityProxy) {
		SetMessage(messageRequestEntityProxy);
		this.messageRequestEntityProxy = messageRequestEntityProxy;
		RequestEntity requestEntity = this.messageRequestEntityProxy.GetRequestEntity();

		previousAmount = FragmentDatas.instance.getAmountOfFragment(requestEntity.GetEntityID());
		amountText.text = string.Format(TextManager.Tr("_TEAM_REQUEST_ENTITY_YOU_HAVE", "You have: {0}"), previousAmount);

		// Starts one unit short so the newest contribution animates in: with 3 received of 10, the
		// bar starts at 0.2 and grows to 0.3, which takes 0.1 s at fillSpeed 1.
		shownProgression = Mathf.Clamp01((float)(requestEntity.GetAmountReceived() - 1) / requestEntity.GetAmountExpected());
		progression = Mathf.Clamp01((float)requestEntity.GetAmountReceived() / requestEntity.GetAmountExpected());

		progressionText.text = requestEntity.GetAmountReceived() + "/" + requestEntity.GetAmountExpected();
		progressImage.fillAmount = shownProgression;

		FragmentDatas.SetImage(entityImage, requestEntity.GetEntityID());

		// Casts the signature directly, so it must be a MessageSignaturePlayer. The player's own
		// request is dimmed to alpha 128/255, and its donate button is hidden, but only when a
		// background image is assigned.
		if (EredanPlayer.nickname == ((MessageSignaturePlayer)messageRequestEntityProxy.GetSignature()).GetPlayerName())
		{
			if(backgroundImage != null){
				backgroundImage.color = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 128 / 255f);
				donateButton.gameObject.SetActive(false);
			}
		}

		// The owner of the request cannot donate to it.
		donateButton.interactable = (EredanPlayer.id != requestEntity.GetOwnerPlayerID());


		// At the donation limit the button only looks disabled because every state uses the
		// disabled colour; it stays clickable, and Donate checks the limit again.
		if(messageRequestEntityProxy.HowMuchPlayerGave(EredanPlayer.id) >= GDDefines.GetInt("NB_MAX_DONATION_PER_REQUEST_ENTITY")){
			ColorBlock colors = donateButton.colors;
			colors.normalColor = colors.disabledColor;
			colors.pressedColor = colors.disabledColor;
			colors.highlightedColor = colors.disabledColor;
			donateButton.colors = colors;
		}
	}

	public void Donate() {
		if(messageRequestEntityProxy.HowMuchPlayerGave(EredanPlayer.id) >= GDDefines.GetInt("NB_MAX_DONATION_PER_REQUEST_ENTITY")){
			PopupAlert.Show(TextManager.Tr("_POPUP_REQUEST_ENTITY_ALREADY_GAVE_TITLE", "Error"), 
			                TextManager.Tr("_POPUP_REQUEST_ENTITY_ALREADY_GAVE_CONTENT", "You can't give more seals."));
		}else{
			RequestEntity requestEntity = messageRequestEntityProxy.GetRequestEntity();
			
			// Checks run in order: limit, then stock, then ownership, and a request is sent only
			// while fewer than expected have been received.
			if (FragmentDatas.instance.getAmountOfFragment(requestEntity.GetEntityID()) <= 0)
			{
				PopupAlert.Show(TextManager.Tr("_POPUP_REQUEST_ENTITY_NOT_ENOUGH_TITLE", "Error"), 
				                TextManager.Tr("_POPUP_REQUEST_ENTITY_NOT_ENOUGH_CONTENT", "Not enough seals"));
			}
			else if (requestEntity.GetOwnerPlayerID() == EredanPlayer.id)
			{
				PopupAlert.Show ("Error", "You can't give to yourself!");
			} 
			else if (requestEntity.GetAmountExpected() > requestEntity.GetAmountReceived() && requestEntity.GetOwnerPlayerID() != EredanPlayer.id)
			{
				SocialBehaviour.instance.sendRequestEntityGive(requestEntity.GetID());
			}
		}
	}

	private void Update() {
		UpdateMessageBar();

		if (shownProgression < progression)
		{
			shownProgression += Time.deltaTime * fillSpeed;
			if (shownProgression > progression)
			{
				shownProgression = progression;
			}
			progressImage.fillAmount = shownProgression;
		}
		
		// Polled every frame so the "You have" text follows changes made elsewhere; the text is
		// rebuilt only when the count differs.
		int outOfUpdateAmount = FragmentDatas.instance.getAmountOfFragment(messageRequestEntityProxy.GetRequestEntity().GetEntityID());
		if (previousAmount != outOfUpdateAmount)
		{
			previousAmount = outOfUpdateAmount;
			amountText.text = string.Format(TextManager.Tr("_TEAM_REQUEST_ENTITY_YOU_HAVE", "You have: {0}"), previousAmount);
		}
	}
}
