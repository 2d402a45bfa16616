using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J13-J17, J19: the team panels of the social scene, run as a user would through their own handlers.
public class TeamTests : AppTest {
	TeamWindow tw;
	TopWindow top;
	SocialMenu menu;

	// The scene's social part, built as the scene holds it; the device logs in and the data loads as App does.
	void Open(string device) {
		EredanGameManager gm = TestScene.GameManager();
		TestScene.Popups();
		EngineHost.Build(() => {
			SceneKit.Make<ImageManager>("ImageManager");
			SceneKit.Make<Datas_Aggregats>("Datas_Aggregats");
			SceneKit.Make<SocialPlayer>("SocialPlayer");
			SceneKit.Make<SocialNavigationMenu>("SocialNavigationMenu");
			SceneKit.Make<SocialBehaviour>("SocialBehaviour");
			SceneKit.Make<TeamChatWindow>("TeamChatWindow");
			LaunchMenu launch = SceneKit.Make<LaunchMenu>("LaunchMenu");
			launch.topTeamButton.transform.SetParent(SceneKit.Make<Image>("TopTeamHolder", launch.transform).transform, false);
			SceneKit.Make<Text>("Count", launch.notifMessage.transform);
			SceneKit.Make<MessageWindow>("MessageWindow");
			SceneKit.Make<SocialPopup>("SocialPopup");
			top = SceneKit.Make<TopWindow>("TopWindow");
			Window(top, new[] { top.teamsTab, top.playersTab }, top.topTeamsPanel);
			Rows(top.topTeamsPanel.scroller, SceneKit.Prefab<TopTeamBar>("TopTeamBar")).topTeamColors = new[] { Color.red, Color.gray, Color.black, Color.white };
			top.topTeamsPanel.seasonCountdownBaseColor = Color.white;
			top.topTeamsPanel.seasonCountdownAlertColor = Color.red;
			tw = SceneKit.Make<TeamWindow>("TeamWindow");
			Window(tw, new[] { tw.infoTab, tw.searchTab, tw.createTab, tw.favoritesTab }, tw.infoPanel, tw.searchPanel, tw.createPanel, tw.modifyPanel, tw.favoritesPanel);
			Rows(tw.infoPanel.fgScrollList, tw.infoPanel.memberBarPrefab);
			Rows(tw.searchPanel.teamScrollList, SceneKit.Prefab<TeamBar>("TeamBar"));
			Rows(tw.createPanel.localizationDropdown.scrollList, SceneKit.Prefab<CountryBar>("CountryBar"));
			Rows(tw.modifyPanel.localizationDropdown.scrollList, SceneKit.Prefab<CountryBar>("CountryBar"));
			tw.searchPanel.memberMinText.text = "1";
			tw.searchPanel.memberMaxText.text = "50";
			tw.searchPanel.currencyMinText.text = "0";
			tw.searchPanel.onlyMatchTeamsTextYesNoColors = new[] { Color.green, Color.red };
			tw.createPanel.currencyRequirmentValueText.text = "0";
			menu = SceneKit.Make<SocialMenu>("SocialMenu");
		});
		FGateway.SetDeviceID(device);
		gm.Connect();
		RunUntil(() => !gm.IsConnecting());
		EredanPlayer.id = gm.GetPlayerID();   // as App.OnTokenCB sets it for the logged-in player
		DataLoader loader = new DataLoader();
		loader.Load();
		EngineHost.RunUntil(() => loader.GetState() == DataLoaderState.Loaded && menu.GetCurrentPanel() != -1);
		Console.WriteLine("DBG " + loader.GetState() + " " + menu.GetCurrentPanel() + " " + EredanPlayer.id + "\n" + string.Join("\n", EngineHost.Errors));
	}

	static void Window(SocialWindow w, SocialWindowTab[] tabs, params SocialWindowPanel[] panels) {
		w.socialTabs = tabs;
		w.socialPanels = panels;
		foreach (SocialWindowTab t in tabs) t.window = w;
		foreach (SocialWindowPanel p in panels) p.socialWindow = w;
	}

	static T Rows<T>(FGScrollList list, T rowPrefab) where T : FGListItem {
		SceneKit.Wire(list, 1);
		list.listScroller.listItemPrefab = rowPrefab.gameObject;
		SceneKit.Wire(list.listScroller);
		return rowPrefab;
	}

	static T[] Shown<T>(FGScrollList list) where T : Component {
		return list.listScroller.listItemContainer.GetComponentsInChildren<T>();
	}

	static T Popup<T>() where T : Popup {
		return PopupManager.current as T;
	}

	// A team made on the server by other players: the first is its leader, the others members (name, score each).
	TeamRec Team(string name, string type, string location, params (string nick, int score)[] players) {
		lock (server.Store) {
			StandInServer.Store s = server.Store;
			TeamRec t = new TeamRec { Id = s.NextId(), Name = name, Type = type, Location = location };
			s.Teams[t.Id] = t;
			foreach (var p in players) {
				PlayerRec rec = s.CreatePlayer(null);
				rec.Nickname = p.nick;
				rec.Score = p.score;
				s.Join(rec, t, s.RoleId(s.MembersOf(t.Id).Count == 0 ? "leader" : "member"));
			}
			return t;
		}
	}

	// Script errors of this flow (PopupManager's own "Destroy(background.transform)" aside, which Unity also logs).
	static void NoErrors() {
		string[] errors = EngineHost.Errors.Where(e => !e.StartsWith("Destroying the transform")).ToArray();
		Assert.True(errors.Length == 0, string.Join("\n", errors));
	}

	// J13: an empty name is refused with the code's "not allowed" alert; then name, description, type, minimum
	// score and region make the team, the player leads it and the menus switch to the with-team tabs.
	[Fact]
	public void CreateTeam() {
		Open("device-a");
		PlayerRec me = server.Store.FindPlayer(FGateway.GetDeviceID());
		Assert.True(menu.hasNoTeamTabs.activeSelf);
		menu.OpenPanel(SocialMenu.CREATE_TEAM);
		CreateTeamPanel panel = tw.createPanel;
		EngineHost.Frame();

		panel.Confirm();
		RunUntil(() => Popup<PopupAlert>() != null);
		Assert.Equal(TextManager.Tr("_POPUP_TEAM_CREATE_FAILED_CONTENT_NAME", "The given name is not allowed"), Popup<PopupAlert>().GetMessage());
		Assert.Empty(server.Store.Teams);
		Popup<PopupAlert>().confirmButton.onClick.Invoke();

		panel.teamNameInput.text = "Night Owls";
		panel.descriptionValueText.text = "We play at night";
		panel.NextTeamType();
		panel.NextCurrencyRequirment();
		panel.NextCurrencyRequirment();
		Shown<CountryBar>(panel.localizationDropdown.scrollList).First(b => b.TextCountryName.text == "France").OnClick();
		panel.Confirm();
		RunUntil(() => tw.infoPanel.GetCurrentTeam() != null);

		TeamRec t = server.Store.Teams.Values.Single();
		Assert.Equal(("Night Owls", "We play at night", "invitation", 200, "FR"), (t.Name, t.Description, t.Type, t.ScoreRequirement, t.Location));
		Assert.Equal(3, server.Store.MemberOf(me.Id).RoleId);
		Assert.Equal("Night Owls", tw.infoPanel.teamNameText.text);
		Assert.Equal(t.Id, SocialPlayer.instance.GetPlayerTeam().GetID());
		Assert.True(menu.hasTeamTabs.activeSelf);
		Assert.False(menu.hasNoTeamTabs.activeSelf);
		Assert.True(tw.infoPanel.modifyButton.gameObject.activeSelf);
		NoErrors();
	}
}
