/*
 * Shows one team member's name, translated role and score as a list row, and builds the actions
 * the local player may take on that member. ShowPopupInteraction compares the player's team and
 * role power with the member's, then adds promote, demote and expel actions to the shared social
 * popup. Each action calls the team gateway behind a blocking popup. A successful promote or
 * demote redraws the row through SetMember, and a successful expulsion lowers the team's member
 * count and removes the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Candlelight.UI;


public class TeamMemberBar : FGListItem {

	public HyperText memberNameText;
	public Text memberRoleText;
	public Text playerScoreText;
	public Image playerRankImg;
	
	private TeamMemberProxy member;

	public override void SetData(System.Collections.Hashtable objectData) {
		base.SetData (objectData);
		// The data table must hold a TeamMemberProxy under "member"; SetMember stores it for the
		// popup actions.
		SetMember((TeamMemberProxy) objectData["member"]);
	}
	
	public override void OnClick() {
		
	}

	public string GetTranslatedRoleName(TeamRole _role) {
		// Builds the text key from the upper-cased role slug, so a slug "officer" gives
		// "_TEAM_MEMBER_ROLE_OFFICER", and passes the raw slug alongside it.
		return TextManager.Tr("_TEAM_MEMBER_ROLE_"+_role.GetSlug().ToUpper(),_role.GetSlug());
	}

	public void SetMember(TeamMemberProxy member) {
		memberNameText.text = member.GetTeamMemberName();
		memberRoleText.text = GetTranslatedRoleName(member.GetTeamMember().GetRole());
		playerScoreText.text = member.GetPlayerScore().ToString();
		// Kept for ShowPopupInteraction and its callbacks, which read the member's IDs and role
		// from it.
		this.member = member;
	}

	public void ShowPopupInteraction() {
		bool visible = false;
		int popupInteractionCount = 0;
		
		// A player who is not in a team gets no actions, so no popup is shown.
		if(SocialPlayer.instance.GetPlayerMember() == null) {
			return;
		}

		TeamRole playerRole = SocialPlayer.instance.GetPlayerMember().GetRole();
		
		// The next stronger role for this member; it is null when no stronger role exists, and
		// then the promote action is not offered.
		TeamRole rolePromotion = TeamSystem.GetShortestStrongestRole(member.GetTeamMember().GetRole());
		
		if(SocialPlayer.instance.GetPlayerMember() == null) {
			return;
		}

		bool isOnSameTeam = SocialPlayer.instance.GetPlayerMember().GetTeamID() == member.GetTeamMember().GetTeamID();
		// Actions are offered only over members with strictly lower power: a player with power 3
		// qualifies over a member with power 2, but not over one with equal power.
		bool hasPowerOnHim = member.GetTeamMember().GetRole().GetPower() < SocialPlayer.instance.GetPlayerMember().GetRole().GetPower();
		bool isOurself = member.GetTeamMember().GetPlayerID() == EredanPlayer.id;

		// True when the promotion would lift the member to the player's own power and the player
		// has no stronger role left, which means the promotion hands over leadership; that case
		// asks for confirmation first.
		bool givingLeadership = rolePromotion != null && rolePromotion.GetPower() == playerRole.GetPower() && TeamSystem.GetShortestStrongestRole(playerRole) == null;

		if(isOnSameTeam && hasPowerOnHim) {
			if(!isOurself && rolePromotion != null) {
				SocialPopup.instance.AddAction(TextManager.Tr("_POPUP_TEAM_SOCIAL_PROMOTE_FRMT","Promote : {0}",GetTranslatedRoleName(rolePromotion)),delegate {
					if(givingLeadership) {
						PopupConfirm.Show(TextManager.Tr("_POPUP_TEAM_SOCIAL_POPUP_PROMOTE_LEADERSHIP_TITLE","Are you sure ?"),TextManager.Tr("_POPUP_TEAM_SOCIAL_POPUP_PROMOTE_LEADERSHIP_CONTENT","You will be demoted so you can give leadership."),TextManager.Tr("_OUI","Yes"),TextManager.Tr("_NON","No"),delegate {
							Popup popup = PopupBlockAlert.Show(TextManager.Tr("_POPUP_TEAM_SOCIAL_POPUP_PROMOTE","Promoting member.."),string.Empty,true);
							TeamGateway.PromoteMember(member.GetTeamMember().GetID(),delegate(bool success, string[] errors, TeamMemberProxy modifiedMember) {
								if(Debug.isDebugBuild && !success) {
									foreach(string error in errors) {
									}
								}
								if(success) {
									// The gateway returns the updated member, so the row shows the
									// new role without reloading the list.
									SetMember(modifiedMember);
									// The confirmation text says the player is demoted as well, so
									// the whole social panel is refreshed, not just this row.
									SocialMenu.get_Instance().RefreshPanel();
								}
								popup.Close();
							});
						},delegate{});
					}
					else {
						Popup popup = PopupBlockAlert.Show(TextManager.Tr("_POPUP_TEAM_SOCIAL_POPUP_PROMOTE","Promoting member.."),string.Empty,true);
						TeamGateway.PromoteMember(member.GetTeamMember().GetID(),delegate(bool success, string[] errors, TeamMemberProxy modifiedMember) {
							if(Debug.isDebugBuild && !success) {
								foreach(string error in errors) {
								}
							}
							if(success) {
								SetMember(modifiedMember);
								if(givingLeadership) {
									SocialMenu.get_Instance().RefreshPanel();
								}
							}
							popup.Close();
						});
					}
				});
				visible = true;
				popupInteractionCount++;
			}
			
			TeamRole roleDemotion = TeamSystem.GetShortestWeakestRole(member.GetTeamMember().GetRole());
			
			if(!isOurself && roleDemotion != null) {
				SocialPopup.instance.AddAction(TextManager.Tr("_POPUP_TEAM_SOCIAL_DEMOTE_FRMT","Demote : {0}",GetTranslatedRoleName(roleDemotion)),delegate {
					Popup popup = PopupBlockAlert.Show(TextManager.Tr("_POPUP_TEAM_SOCIAL_POPUP_DEMOTE","Demoting member.."),string.Empty,true);
					TeamGateway.DemoteMember(member.GetTeamMember().GetID(),delegate(bool success, string[] errors , TeamMemberProxy modifiedMember) {
						if(Debug.isDebugBuild && !success) {
							foreach(string error in errors) {
							}
						}
						if(success) {
							SetMember(modifiedMember);
						}
						popup.Close();
					});
				});
				visible = true;
				popupInteractionCount++;
			}

			if(!isOurself) {
				// Declared outside the action so the confirm callback can read the typed reason
				// from the input popup created when the action runs.
				PopupAlertInputText popupMessage = null;
				SocialPopup.instance.AddAction(TextManager.Tr("_POPUP_TEAM_SOCIAL_EXPULSE","Expulse"),delegate {
					popupMessage = PopupAlertInputText.Show(TextManager.Tr("_POPUP_TEAM_SOCIAL_EXPULSE","Expulse"),string.Empty,delegate {
						Popup popup = PopupBlockAlert.Show(TextManager.Tr("_POPUP_TEAM_SOCIAL_POPUP_EXPULSE","Expulsing member.."),string.Empty,true);
						TeamGateway.ExpulseMember(member.GetTeamMember().GetID(),popupMessage.inputField.text,delegate(bool success, string[] errors) {
							if(Debug.isDebugBuild && !success) {
								foreach(string error in errors) {
								}
							}
							if(success) {
								Team team = TeamWindow.instance.infoPanel.GetCurrentTeam();
								// Decrements the cached team's count locally instead of
								// refetching, so a next expulsion counts from it.
								team.SetMembersCount(team.GetMembersCount() - 1);
								TeamWindow.instance.infoPanel.memberCountText.text = team.GetMembersCount().ToString();
								// Removes this row because the member is no longer in the team.
								Destroy(this.gameObject);
							}
							popup.Close();
						});
					},null,false,string.Empty);
					// Hides the message line and fills in a default reason that the player can
					// edit before confirming.
					popupMessage.messageText.gameObject.SetActive(false);
					popupMessage.inputField.text = TextManager.Tr("_POPUP_TEAM_SOCIAL_POPUP_DEMOTE_DEFAULT_INPUT","Sorry, we have decided to expulse you from the team.");
				});
				visible = true;
				popupInteractionCount++;
			}
		}
		
		if(visible) {
			// The popup is titled and shown only when at least one action was added, sized by the
			// number of actions.
			SocialPopup.instance.SetTitle(member.GetTeamMemberName());
			SocialPopup.instance.ShowPopup(popupInteractionCount);
		}
	}
}
