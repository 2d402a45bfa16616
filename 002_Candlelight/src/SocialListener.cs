/*
 * Callback contract for the social layer. Connection loss and login results carry the networking
 * library's BaseEvent, and logins also carry the zone. Outcomes for challenges, team requests and
 * item requests each arrive through paired success and failed methods. Removal callbacks pass only
 * an integer ID, while update callbacks pass the full new object.
 */
using Sfs2X.Core;

public interface SocialListener {
	void OnConnectionLost(BaseEvent evt);
	void OnLoginSuccess(string zone, BaseEvent evt);
	void OnLoginFailed(string zone, string reason,BaseEvent evt);

	void OnReceiveTeamMessages(MessageProxy[] messages);


	void OnCreateChallengeSuccess();
	void OnCreateChallengeFailed();
	void OnPrepareChallenge();
	void OnChallengeReady(int challengeID);

	void OnjoinChallengeFailed();

	void OnChallengeRemove(int ownerPlayerId);

	void onCancelChallengeSuccess();
	void onCancelChallengeFailed();
	void OnAcceptTeamRequestSuccess();
	void OnAcceptTeamRequestFailed();
	void OnRejectTeamRequestSuccess();
	void OnRejectTeamRequestFailed();

	void OnRemoveTeamRequestMessage(int messageTeamRequestID);
	void OnUpdateTeamRequestMessage(MessageTeamRequestProxy newMessageTeamRequest);

	void OnRemoveRequestEntityMessage(int messageRequestEntityID);
	void OnUpdateRequestEntityMessage(RequestEntity newRequestEntity, RequestEntityGiver giver);
	void OnRequestEntityGiveSuccess();
	void OnCreateItemRequestSuccess();
	void OnCreateItemRequestFailed();
}
