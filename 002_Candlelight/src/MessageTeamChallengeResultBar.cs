/*
 * Row announcing a team challenge's outcome. For a win it orders the names and scores winner first
 * and uses winColor. For a draw it keeps the owner first and uses drawColor. Update keeps the
 * elapsed-time label current.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class MessageTeamChallengeResultBar : MonoBehaviour {
	public Text sourcePlayerNameText;
	public Text timeText;
	public HyperText messageText;
	public Image playerRankImg;
	public Image backgroundImage;
	public Color winColor;
	public Color drawColor;
	
	private MessageTeamChallengeResultProxy messageTeamChallengeResultProxy;
	
	public void SetMessageTeamChallengeResult(MessageTeamChallengeResultProxy _messageTeamChallengeResultProxy) {
		this.messageTeamChallengeResultProxy = _messageTeamChallengeResultProxy;


		if(!messageTeamChallengeResultProxy.isDraw()){

			// Both names and scores are picked from hasOwnerWon: if the owner "A" won 3 against
			// "B" with 1, the row reads "A Vs B" and "A won 3 - 1 !".
			string winnerName = messageTeamChallengeResultProxy.hasOwnerWon() ? messageTeamChallengeResultProxy.getOwnerName() : messageTeamChallengeResultProxy.getOpponentName();
			string looserName = !messageTeamChallengeResultProxy.hasOwnerWon() ? messageTeamChallengeResultProxy.getOwnerName() : messageTeamChallengeResultProxy.getOpponentName();

			int winnerScore = messageTeamChallengeResultProxy.hasOwnerWon() ? messageTeamChallengeResultProxy.getOwnerScore() : messageTeamChallengeResultProxy.getOpponentScore();
			int looserScore = !messageTeamChallengeResultProxy.hasOwnerWon() ? messageTeamChallengeResultProxy.getOwnerScore() : messageTeamChallengeResultProxy.getOpponentScore();

			sourcePlayerNameText.text = winnerName + " Vs " + looserName;
			messageText.text = winnerName + " won " + winnerScore + " - " + looserScore + " !";
			this.backgroundImage.color = winColor;

		}else{

			// A draw keeps owner-then-opponent order, for example "A and B made a draw ! (2 - 2)".
			string ownerName = messageTeamChallengeResultProxy.getOwnerName();
			string opponentName = messageTeamChallengeResultProxy.getOpponentName();

			int ownerScore = messageTeamChallengeResultProxy.getOwnerScore();
			int opponentScore = messageTeamChallengeResultProxy.getOpponentScore();

			sourcePlayerNameText.text = ownerName + " Vs " + opponentName;
			messageText.text = ownerName + " and " + opponentName + " made a draw ! (" + ownerScore + " - " + opponentScore + ")";
			this.backgroundImage.color = drawColor;
		}
		
		// Fills the time label immediately.
		Update();
	}
	
	public void ShowPopupInteraction()
	{
		
	}

	public MessageTeamChallengeResultProxy getMessageTeamChallengeResultProxy(){
		return this.messageTeamChallengeResultProxy;
	}

	private void Update() {
		if (messageTeamChallengeResultProxy == null) {
			return;
		}
		string timeAgo = TimeUI.GetTimeAgoText(messageTeamChallengeResultProxy.GetMessage().GetDate());
		if (timeText.text != timeAgo) {
			timeText.text = timeAgo;
		}
	}
}
