/*
 * Shows one team's details and its member list, and runs the join, request, message, modify and
 * leave actions for the shown team. Data comes from TeamGateway callbacks, and every loader
 * funnels into SetTeam, which stores the current team and members, and into Clear, which resets
 * them. Besides the panel, these methods change shared state: the TeamWindow tab titles and
 * visibility, SocialPlayer's cached team, and the SocialMenu current panel. The search tab title
 * "Join" or "Search" written here is what TeamBar.ShowTeam reads to choose its mode. A cache flag
 * lets ShowMyTeam skip refetching when SocialMenu.ENABLE_CACHING is on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamInfoPanel : SocialWindowPanel {

	public TeamMemberBar memberBarPrefab;
	public RectTransform membersContainer;
	public ScrollRect scrollRect;
	public FGScrollList fgScrollList;

	public GameObject contentObject;
	public Text teamNameText;
	public Image teamSymbolImage; //Evlanor Symbol
	public Sprite evlanorSymboleImge; //Evlanor Symbol
	public Text memberCountLabel;
	public Text memberCountText;
	public Text teamTypeLabel;
	public Text teamTypeText;
	public Text currencyRequirmentLabel;
	public Text currencyRequirmentText;
	public Text teamLocationLabel;
	public Image teamLocationImage;
	public Text teamLocationText;
	public Text teamDescriptionText;
	public Text teamIdentifiantLabel;
	public Text teamIdentifiantText;
	public Text teamScoreText;//Mettre la le score de l'equipe;

	public Text joinButtonText;
	public Button joinButton;
	public Text modifyButtontext;
	public Button modifyButton;
	public Text leaveButtonText;
	public Button leaveButton;
	public Text messageButtonText;
	public Button messageButton;

	private Team currentTeam;
	private TeamMemberProxy[] currentTeamMembers;

	/// <summary>
	/// Makes the first ShowMyTeam call clear the panel before its request, so the placeholder
	/// content is hidden until data arrives.
	/// </summary>
	private bool firstTimeUpdating = true;
	/// <summary>
	/// Set true after a successful load, and false by Clear and ResetCache. It only matters in
	/// ShowMyTeam, where it also needs SocialMenu.ENABLE_CACHING.
	/// </summary>
	private bool cache = false;

	public Team GetCurrentTeam(){
		return this.currentTeam;
	}

	public TeamMemberProxy[] GetCurrentMembers(){
		return this.currentTeamMembers;
	}

	public void ResetCache(){
		this.cache = false;
	}

	/// <summary>
	/// Same fetch as ShowMyTeam, but used when a team request has been accepted. It captures
	/// membership before the request, so that a player who was a member and now has no team is
	/// moved back to the create and search tabs. When a team is found, it also offers to open the
	/// team chat.
	/// </summary>
	public void UpdateEventTeam(){
		bool previouslyInTeam = (SocialPlayer.instance.GetPlayerMember() != null);

		SocialBehaviour.instance.loadingPopup.SetActive(true);
		TeamGateway.FindTeamsWithMembersByPlayerID (GameManager.instance.GetPlayerID(), delegate(bool success, string error, TeamGateway.TeamWithMembers[] teamsWithMembers){
			SocialBehaviour.instance.loadingPopup.SetActive(false);

			if (success){
				Clear ();
				if (teamsWithMembers != null && teamsWithMembers.Length > 0){
					// Only the first returned team is shown. The loop then finds the local
					// player's member entry so SocialPlayer holds both team and member.
					SetTeam (teamsWithMembers [0].team, teamsWithMembers [0].members);

					//find current player member
					foreach (TeamMemberProxy member in teamsWithMembers [0].members) {
						if (member.GetTeamMember ().GetPlayerID () == GameManager.instance.GetPlayerID ()) {
							SocialPlayer.instance.RefreshTeam (teamsWithMembers [0].team, member.GetTeamMember ());
							break;
						}
					}

					TeamWindow.instance.createTab.Hide ();
					TeamWindow.instance.infoTab.Show ();
					contentObject.gameObject.SetActive (true);

					PopupConfirm.Show (TextManager.Tr ("_POPUP_EVENT_TEAM_ACCEPTED_TITLE", "Request accepted"), TextManager.Tr ("_POPUP_EVENT_TEAM_ACCEPTED_CONTENT", "Your clan request has been accepted! Do you want to open the chat window now ?"), TextManager.Tr ("_OUI", "Yes"), TextManager.Tr ("_NON", "No"), delegate {
						SocialMenu.get_Instance ().OpenPanel (SocialMenu.CHAT_TEAM);
						TeamChatWindow.instance.RefreshTeamChatWindow ();
					}, delegate {
					});

				} else if (previouslyInTeam){
					SocialPlayer.instance.RefreshTeam (null, null);
					TeamWindow.instance.infoTab.Hide();
					TeamWindow.instance.createTab.Show ();
					if (TeamWindow.instance.searchTab.toggle.isOn){
						TeamWindow.instance.searchPanel.Show();
					}
				}
				
				// Scroll to the top and let FGScrollView recheck whether the new content needs
				// scrolling. This runs on success even when no team was found.
				scrollRect.verticalNormalizedPosition = 1;
				if (scrollRect.GetComponent<FGScrollView> ()) {
					scrollRect.GetComponent<FGScrollView> ().updateIsContentScrollable (1f);
				}

				cache = true;
			}
		});
	}

	/// <summary>
	/// Shows the panel at once, then loads the player's team. With caching on and cache set, it
	/// returns without a request. A player with no member entry is switched to the Join and search
	/// tabs before the request, and that choice is remembered so the callback does not repeat the
	/// switch.
	/// </summary>
	public void ShowMyTeam(){
		Show ();
		if (SocialMenu.ENABLE_CACHING && cache) {
			return;
		}
		if (firstTimeUpdating) {
			Clear();
			firstTimeUpdating = false;
		}

		bool requestStartAsNoTeamMember = false;
		if (SocialPlayer.instance.GetPlayerMember () == null) {
			requestStartAsNoTeamMember = true;

			TeamWindow.instance.searchTab.titleText.text = "Join";
			TeamWindow.instance.infoTab.Hide ();
			TeamWindow.instance.createTab.Show ();
			TeamWindow.instance.searchPanel.Show ();
			TeamWindow.instance.searchTab.Select ();
		}

		SocialBehaviour.instance.loadingPopup.SetActive(true);
		TeamGateway.FindTeamsWithMembersByPlayerID (GameManager.instance.GetPlayerID(), delegate(bool success, string error, TeamGateway.TeamWithMembers[] teamsWithMembers){
			SocialBehaviour.instance.loadingPopup.SetActive(false);
			
			if (success){
				// Clear also sets cache false, but the flag is set true again at the end of this
				// success branch.
				Clear ();
				if (teamsWithMembers != null && teamsWithMembers.Length > 0){
					SetTeam (teamsWithMembers [0].team, teamsWithMembers [0].members);

					//find current player member
					foreach (TeamMemberProxy member in teamsWithMembers [0].members) {
						if (member.GetTeamMember ().GetPlayerID () == GameManager.instance.GetPlayerID ()) {
							SocialPlayer.instance.RefreshTeam (teamsWithMembers [0].team, member.GetTeamMember ());
							break;
						}
					}

					TeamWindow.instance.createTab.Hide ();
					TeamWindow.instance.infoTab.Show ();
					contentObject.gameObject.SetActive (true);

				} else if (!requestStartAsNoTeamMember){
					SocialPlayer.instance.RefreshTeam (null, null);
					TeamWindow.instance.searchTab.titleText.text = "Join";
					TeamWindow.instance.infoTab.Hide();
					TeamWindow.instance.createTab.Show ();
					if (TeamWindow.instance.searchTab.toggle.isOn){
						TeamWindow.instance.searchPanel.Show();
					}
				}

				scrollRect.verticalNormalizedPosition = 1;
				if (scrollRect.GetComponent<FGScrollView> ()) {
					scrollRect.GetComponent<FGScrollView> ().updateIsContentScrollable (1f);
				}

				cache = true;
			}
		});
	}

	/// <summary>
	/// Displays any team by ID, in a read-only style unless it turns out to be the player's own
	/// team. Setting the search tab title to "Search" switches TeamBar rows out of join mode. The
	/// tabs are arranged before the request; the team data replaces the panel only on success.
	/// </summary>
	public void ShowTeamInfoObjectively(int teamID){
		SocialBehaviour.instance.loadingPopup.SetActive(true);
		TeamWindow.instance.searchTab.titleText.text = "Search";
		TeamWindow.instance.createTab.Hide();
		TeamWindow.instance.searchTab.Show();
		TeamWindow.instance.infoTab.Show();
		TeamWindow.instance.infoTab.Select ();
		Show();
		TeamGateway.FindTeamWithMembersByTeamID (teamID, delegate(bool success, string[] errors, Team team, TeamMemberProxy[] members){
			if (success){
				Clear();

				SetTeam (team, members);
				scrollRect.verticalNormalizedPosition = 1; 

				// Chooses the menu state by comparing the loaded team's ID with the player's
				// cached team.
				if (SocialPlayer.instance.GetPlayerTeam () != null && team.GetID () == SocialPlayer.instance.GetPlayerTeam ().GetID ()) {
					SocialMenu.get_Instance ().SetCurrentOpenPanel (SocialMenu.MY_TEAM);
				} else {
					SocialMenu.get_Instance ().SetCurrentOpenPanel (SocialMenu.VIEW_TEAM_INFO);
				}

				scrollRect.verticalNormalizedPosition = 1; 
				if (scrollRect.GetComponent <FGScrollView> () != null) {
					scrollRect.GetComponent <FGScrollView> ().updateIsContentScrollable (1f);
				}
			}

			SocialBehaviour.instance.loadingPopup.SetActive(false);
		});
	}

	/// <summary>
	/// Stores the team and members, fills every label and the member list, and sets button
	/// visibility. The members array is sorted in place by descending player score, so the caller's
	/// array is reordered too. For example, scores 10, 30, 20 become 30, 20, 10, and equal scores
	/// compare as 0.
	/// </summary>
	public void SetTeam(Team team, TeamMemberProxy[] members){
		this.currentTeam = team;
		this.currentTeamMembers = members;

		System.Array.Sort (members, (member1, member2) => 
			member1.GetPlayerScore () == member2.GetPlayerScore () ? 0 : (member1.GetPlayerScore () > member2.GetPlayerScore () ? -1 : 1));
		
		teamNameText.text = team.GetName();
		// Team types are translated through a built key, for example "opened" becomes
		// "_TEAM_TYPE_opened_TXT", with the raw type as fallback.
		teamTypeText.text = TextManager.Tr ("_TEAM_TYPE_"+team.GetTeamType()+"_TXT",team.GetTeamType());
		currencyRequirmentText.text = team.GetMinimumScoreRequirment().ToString();
		teamLocationText.text = LocalizationDatas.instance.getNameFromCode(team.GetLocation());
		teamLocationImage.sprite = LocalizationDatas.GetIcon(team.GetLocation());
		// Hides the location image when no icon exists for the location code.
		teamLocationImage.enabled = (teamLocationImage.sprite != null);
		teamScoreText.text = team.GetScore().ToString();
		// Team ID 1 gets the dedicated symbol sprite and a translated description keyed by text
		// ID, with its stored description as fallback. Other teams use the window's default icon.
		if (team.GetID()==1){
			teamSymbolImage.sprite = evlanorSymboleImge;
			teamDescriptionText.text = TextManager.Tr("_DESC_TEAM_EVLANOR_GAMES_TXT",team.GetDescription());
		}else {
			teamSymbolImage.sprite = TeamWindow.instance.defaultTeamIcon;
			teamDescriptionText.text = team.GetDescription();
		}
		
		memberCountText.text = team.GetMembersCount()+"/50";
		TeamWindow.instance.infoTab.titleText.text = "Player team";
		TeamMemberProxy playerMemberTeamProxy = null;
		ArrayList objectList = new ArrayList();
		// Wraps each member under the key "member" for the scroll list, and notes whether the
		// local player is among them.
		foreach (TeamMemberProxy member in members) {
			if (member.GetTeamMember().GetPlayerID() == GameManager.instance.GetPlayerID()) {
				playerMemberTeamProxy = member;
			}
			Hashtable hashtable = new Hashtable ();
			hashtable["member"] = member;
			objectList.Add(hashtable);
		}
		this.fgScrollList.LoadData(objectList);

		// If the local player is listed, the tabs read "My team" and "Search", SocialPlayer is
		// refreshed, and the modify panel receives this team.
		if (playerMemberTeamProxy != null) {
			TeamWindow.instance.infoTab.titleText.text = "My team";
			TeamWindow.instance.searchTab.titleText.text = "Search";
			SocialPlayer.instance.RefreshTeam (team, playerMemberTeamProxy.GetTeamMember());

			TeamWindow.instance.modifyPanel.SetTeam (team);
		} else {
			TeamWindow.instance.infoTab.titleText.text = "Player team";
		}

		leaveButton.gameObject.SetActive((playerMemberTeamProxy != null));
		// Join is offered only for a non-empty team that the player is not in, while the player
		// has no team, and when the type is not "closed".
		joinButton.gameObject.SetActive(team.GetMembersCount() != 0 && playerMemberTeamProxy == null && currentTeam != null && SocialPlayer.instance.GetPlayerMember() == null && currentTeam.GetTeamType() != "closed");
		// Modify and message need a role power of 127 or more. Leave needs only membership.
		modifyButton.gameObject.SetActive(playerMemberTeamProxy != null && playerMemberTeamProxy.GetTeamMember().GetRole().GetPower()>=127);
		messageButton.gameObject.SetActive(playerMemberTeamProxy != null && playerMemberTeamProxy.GetTeamMember().GetRole().GetPower()>=127);
		contentObject.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the content and empties the labels and state. The score label is set to "0" rather
	/// than empty. All four action buttons are hidden until SetTeam decides again.
	/// </summary>
	public void Clear(){
		contentObject.gameObject.SetActive(false);
		cache = false;
		currentTeam = null;
		currentTeamMembers = null;
		TeamWindow.instance.infoTab.titleText.text = "Player team";
		teamNameText.text = string.Empty;
		teamTypeText.text = string.Empty;
		currencyRequirmentText.text = string.Empty;
		teamLocationText.text = string.Empty;
		memberCountText.text = string.Empty;
		teamDescriptionText.text = string.Empty;
		teamScoreText.text = "0";

		leaveButton.gameObject.SetActive(false);
		joinButton.gameObject.SetActive(false);
		modifyButton.gameObject.SetActive(false);
		messageButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Players with a negative EredanPlayer.id get the anonymous popup. Otherwise an "opened" team
	/// is joined directly, an "invitation" team gets a request message, and any other type does
	/// nothing.
	/// </summary>
	public void JoinTeam(){
		if (EredanPlayer.id < 0) {
			App.instance.ShowAnonymousPopup ();
		} else if (currentTeam.GetTeamType ().Equals ("opened")) {
			Popup popup = PopupBlockAlert.Show (TextManager.Tr ("_POPUP_JOINING_TEAM_TITLE", "Joining team.."), TextManager.Tr ("_POPUP_JOINING_TEAM_CONTENT", " "), false);
			TeamGateway.JoinTeam (currentTeam.GetID (), delegate(bool success, string error, Team updatedTeam, TeamMemberProxy member) {
				if (success) {
					// Appends the new member to a copy one longer than the current list. For
					// example, 3 members become a 4-slot array with the joiner at index 3, and
					// SetTeam then re-sorts by score.
					TeamMemberProxy[] membersCopy = new TeamMemberProxy[currentTeamMembers.Length + 1];
					this.currentTeamMembers.CopyTo (membersCopy, 0);
					membersCopy [membersCopy.Length - 1] = member;
					this.SetTeam (updatedTeam, membersCopy);
					
					TeamWindow.instance.infoTab.Show ();
					TeamWindow.instance.createTab.Hide ();
					TeamWindow.instance.infoTab.Select ();
					
					SocialPlayer.instance.RefreshTeam (updatedTeam, member.GetTeamMember ());
					SocialMenu.get_Instance ().SetCurrentOpenPanel (SocialMenu.MY_TEAM);
					// The social connection is restarted, disconnecting first if connected, after
					// the team changes.
					if (SocialBehaviour.instance.IsConnected ()) {
						SocialBehaviour.instance.Disconnect ();
					} 
					SocialBehaviour.instance.Connect ();

					scrollRect.verticalNormalizedPosition = 1;
					cache = true;
					Show ();
				}

				// The blocking popup closes in both outcomes. On failure the error string is tried
				// as a translation key, falling back to a generic message.
				popup.Close ();
				if (!success) {
					PopupAlert.Show (TextManager.Tr ("_POPUP_JOINING_TEAM_FAILED_TITLE", "Error"), TextManager.Tr (error, TextManager.Tr ("_POPUP_JOINING_TEAM_FAILED_DEFAULT_CONTENT", "Error joining team")));
				}
			});
		} else if(currentTeam.GetTeamType().Equals("invitation")){
			PopupAlertInputText popupInput = null;
			// The request callback reads the text field when the popup is confirmed. The field is
			// filled with a default greeting just after Show returns.
			popupInput = PopupAlertInputText.Show(TextManager.Tr("_POPUP_TEAM_REQUEST_TITLE", "Send request"), currentTeam.GetName(), delegate {
				string txt = popupInput.inputField.text;
				Popup infoPopup = PopupBlockAlert.Show(TextManager.Tr("_POPUP_SENDING_TEAM_REQUEST_TITLE", "Sending team request"), TextManager.Tr("_POPUP_SENDING_TEAM_REQUEST_CONTENT", " "), false);
				TeamGateway.RequestTeam(currentTeam.GetID(), txt, delegate (bool success, string[] errors) {
					infoPopup.Close();
					if (success){
						PopupAlert.Show (TextManager.Tr ("_POPUP_TEAM_REQUEST_SENT_TITLE", "Team request sent"), TextManager.Tr ("_POPUP_TEAM_REQUEST_SENT_CONTENT", "Your team request has been sent"));
					} else {
						PopupAlert.Show (TextManager.Tr ("_POPUP_TEAM_REQUEST_SENT_FAILED_TITLE", "Error"), TextManager.Tr ("_POPUP_TEAM_REQUEST_SENT_FAILED_CONTENT", "Error sending new request to the clan."));
					}
				});
			}, null);
			popupInput.inputField.text = TextManager.Tr("_POPUP_TEAM_REQUEST_DEFAULT_REQUEST", "Hello, i would like join your clan !");
		}
	}

	public void SendMessageToTeam(){
		if (EredanPlayer.id < 0) {
			App.instance.ShowAnonymousPopup ();
		} else {
			PopupAlertInputText popup = null;
			popup = PopupAlertInputText.Show (TextManager.Tr ("_POPUP_SEND_MAIL_TO_TEAM_TITLE", "Write your text"),TextManager.Tr ("_POPUP_SEND_MAIL_TO_TEAM_CONTENT", " ") , delegate {
				string txt = popup.inputField.text;
				// Empty text is not sent. The send callback ignores its result.
				if (txt.Length > 0) {
					MessageGateway.SendMessageToTeamMembers (txt, delegate(bool success, string[] errors) {
					});
				}
			});
		}
	}

	public void ModifyTeam(){
		if (EredanPlayer.id < 0) {
			App.instance.ShowAnonymousPopup ();
		} else {
			TeamWindow.instance.modifyPanel.Show ();
		}
	}
	
	/// <summary>
	/// Runs after the leave confirmation. On success it returns the team tabs to join mode with the
	/// search tab on, and drops the player's team and this panel's state. It then disconnects the
	/// social connection, empties and disables the team chat controls, resets both message
	/// counters, and opens the JOIN_TEAM panel.
	/// </summary>
	public void ConfirmLeaveTeam(){
		Popup popup = PopupBlockAlert.Show (TextManager.Tr ("_POPUP_LEAVING_TEAM_TITLE", "Leaving the team ..."), TextManager.Tr ("_POPUP_LEAVING_TEAM_CONTENT", " "), false);
		TeamSystem.LeaveTeam (currentTeam.GetID (), delegate(bool success, string error) {
			if (success) {
				TeamWindow.instance.searchTab.titleText.text = "Join";
				TeamWindow.instance.createTab.Show ();
				TeamWindow.instance.infoTab.Hide ();
				TeamWindow.instance.searchTab.toggle.isOn = true;
				SocialPlayer.instance.RefreshTeam (null, null);
				Clear ();
				SocialBehaviour.instance.Disconnect ();

				TeamChatWindow.instance.Clear ();
				TeamChatWindow.instance.sendMessageButton.interactable = false;
				TeamChatWindow.instance.inputField.interactable = false;
				TeamChatWindow.instance.infoTeamButton.interactable = false;
				TeamChatWindow.instance.createChallengeButton.interactable = false;
				TeamChatWindow.instance.ResetLastMessageCounter ();
				SocialBehaviour.instance.ResetLastMessageCounter();
				TeamChatWindow.instance.teamNameText.text = TextManager.Tr ("_NO_TEAM_TXT", "No team");

				SocialMenu.get_Instance().OpenPanel(SocialMenu.JOIN_TEAM);
			}

			popup.Close ();
			if (!success) {
				PopupAlert.Show (TextManager.Tr ("_POPUP_LEAVING_TEAM_FAILED_TITLE", "Error"), TextManager.Tr (error, TextManager.Tr ("_POPUP_LEAVING_TEAM_FAILED_DEFAULT_CONTENT", "Error leaving team")));
			}
		});
	}
	
	public void CancelLeaveTeam(){
	}

	/// <summary>
	/// Only players with an EredanPlayer.id of zero or more reach the confirmation. Yes runs
	/// ConfirmLeaveTeam; No runs the empty CancelLeaveTeam.
	/// </summary>
	public void LeaveTeam(){
		if (EredanPlayer.id < 0) {
			App.instance.ShowAnonymousPopup ();
		} else {
			PopupConfirm.Show (TextManager.Tr ("_POPUP_CLAN_LEAVING_TITLE", "Leaving clan"), TextManager.Tr ("_POPUP_CLAN_LEAVING_CONTENT", "Are you sure you want to leave the clan ?"), TextManager.Tr ("_OUI", "Yes"), TextManager.Tr ("_NON", "No"), ConfirmLeaveTeam, CancelLeaveTeam);
		}
	}
}
