/*
 * Fetches all startup data in one server call and routes each section of the reply into its store.
 * Load marks the loader as the shared instance, sets the state to Loading and sends the request
 * with the app version. OnDataReceived then fills card, text, image, player, team, localization
 * and welcome data, and starts follow-up requests for fragments and seasons. It finishes by
 * unlocking the UI and setting the state to Loaded. A reply without a true success flag sets the
 * state to Unloaded instead.
 */
using UnityEngine;
using System.Collections;
using Candlelight;
using SimpleJSON;
using ULIB;
using UnityEngine.UI;

public class DataLoader
{
	private DataLoaderState state;

	public static DataLoader instance;

	public DataLoader()
	{
	}

	public DataLoaderState GetState()
	{
		return state;
	}

	public void Load()
	{
		// The static instance is set only when loading starts, so it stays null until Load has
		// been called.
		instance = this;
		// The state stays Loading until the server answers, so callers can poll GetState to wait.
		state = DataLoaderState.Loading;
		
		Hashtable arguments;

		arguments = new Hashtable ();
		arguments.Add("version", GameManager.instance.GetAppVersion());
		Debug.Log ("DataLoader : getAllData");
		// The reply arrives asynchronously in OnDataReceived.
		FGateway.ExecuteWithCallback ("DataLoader_getAllData", arguments, new RemoteCallback(this.OnDataReceived));
	}

	private void OnDataReceived(object resultObject)
	{
		Hashtable resultH = resultObject as Hashtable;
		// A missing or false success flag counts as failure. The flag goes through bool.Parse on
		// its text, so both "true" and "True" pass.
		if (resultH.ContainsKey("success") && bool.Parse(resultH["success"].ToString()))
		{
			Hashtable dataH = resultH["data"] as Hashtable;
			GDDefines.instance.LoadExternal(dataH["gddefines"]);

			// Optional sections replace their data only when present; otherwise the previous data
			// is kept.
			if (dataH.ContainsKey("cartes") == true)
				Datas_Card.card = JSON.Parse(dataH["cartes"].ToString());

			if (dataH.ContainsKey("cartes_player") == true)
				Datas_Card.player_card = JSON.Parse(dataH["cartes_player"].ToString());

		    if (dataH.ContainsKey("decks_clan") == true)
				Datas_Card.clan_card = JSON.Parse(dataH["decks_clan"].ToString());

			if (dataH.ContainsKey("allowed_cards") == true)
				Datas_Card.allowed_card = JSON.Parse(dataH["allowed_cards"].ToString());

			if (dataH.ContainsKey("textes") == true)
				Datas_Text.textes = JSON.Parse(dataH["textes"].ToString());

			if (dataH.ContainsKey("aggregats_all") == true)
				Datas_Aggregats.datas = JSON.Parse(dataH["aggregats_all"].ToString());

			if (dataH.ContainsKey("image_versions") == true)
				ImageManager.instance.LoadServerVersion(dataH["image_versions"]);

			if (dataH.ContainsKey("player") == true)
				SocialPlayer.instance.OnPlayerDataReceived(dataH["player"]);
			else
				SocialPlayer.instance.SetAnonymous();

			// These sections are read without a presence check.
			TeamSystem.LoadExternal(dataH["team_system_data"]);
			LocalizationDatas.instance.LoadExternal(dataH["localizations"]);
			AggregatsData.instance.LoadExternal(dataH["aggregats"]);
			WelcomeDatas.instance.LoadExternal(dataH);
			if(WelcomeNews.GetInstance() != null)
			    WelcomeNews.GetInstance().RefreshNews();

			// These start separate requests whose results arrive later, after the state is already
			// Loaded.
			FragmentDatas.UpdateDatas();
			SeasonDatas.instance.Update();
			App.SetTimestamps(dataH.getInt("time"));
			// The UI is unlocked only after every section has been applied.
			SocialBehaviour.instance.loadingPopup.SetActive(false);
			SocialNavigationMenu.SetEnabled(true);
			state = DataLoaderState.Loaded;
		}
		else
		{
			state = DataLoaderState.Unloaded;
		}
	}
}
