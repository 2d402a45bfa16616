/*
 * Drives the startup sequence: read or create a cached device id, download translations, log in,
 * then load the player's data and card aggregates before switching to the main menu. Each step
 * starts a request whose callback starts the next, so control runs from Start through loadLangage,
 * autoLogin, login and onResultLogin, then Load_log_page and Load_get_datas, then onDatasReceived
 * and onAggregatsReceived. Results go into the static stores of Datas_Player, Datas_Card and
 * Datas_Text, whose instances must exist by then. The receivedAggregats flag keeps the aggregate
 * list from being fetched more than once per component.
 */
using UnityEngine;
using System.Collections.Generic;

using SimpleJSON;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using System;

public class Connection : MonoBehaviour {
	
	[HideInInspector]
	public static Connection instance;
	
	public string uuid = string.Empty;
	public JSONClass lastReceivedDatas;
	public string serverTime;
	bool receivedAggregats;

	// Use this for initialization
	void Start() {
		
		// instance is set in Start rather than Awake, so a component reading Connection.instance
		// before this runs sees null.
		instance = this;
        LoadingScreen.Init(6); 

		// The id is kept in PlayerPrefs under uuidcached; an empty value means none was saved and
		// one must be created before login.
		string savedUUID = PlayerPrefs.GetString("uuidcached");
		if(string.IsNullOrEmpty(savedUUID))
		{
			// Creation reports back through UIDCreated, and an empty id stops the sequence there.
			UIDUtils.createUID(UIDCreated);
		}
		else
		{
			loadLangage( autoLogin );
		}

        LoadingScreen.Finish();
	}

	void UIDCreated(string uuid){
		if(string.IsNullOrEmpty(uuid)){return;}
		this.uuid = uuid;
		// Caching the id before login matters because autoLogin reads it back from PlayerPrefs,
		// not from the uuid field.
		PlayerPrefs.SetString("uuidcached", uuid);
		loadLangage( autoLogin );
	}

	
	void loadLangage(Action callback)
	{
        LoadingScreen.CurrentOperation("Loading Language");

        Debug.Log("Loading Language");
        StartCoroutine(Translator.DownloadXML(Global.urlrootI18n));
        // Clearing onComplete before adding drops any earlier subscriber, so only this callback
        // runs when the translations finish.
        Translator.onComplete = null;
        Translator.onComplete += callback;
	}
	
	void autoLogin()
	{
		login("autologin", new string[]{PlayerPrefs.GetString("uuidcached")});
        LoadingScreen.Finish(); 
	}

	void login(string method, params string[] args)
	{
        LoadingScreen.CurrentOperation("Login In");
		
		
		Action<JSONClass> callBackArg = delegate(JSONClass o)
		{
			onResultLogin(o);
		}; 
		
		// The callback must be the first element, because NewExecuteWithCallback takes args[0] as
		// the callback and serializes the rest. With method autologin the action is
		// LoginGateway_autologin, split into handler LoginGateway and command autologin.
		ArrayList gatewayArgs = new ArrayList(){callBackArg};
		
		foreach(string a in args){
			gatewayArgs.Add(a);
		}

		FGGateway.NewExecuteWithCallback("LoginGateway_"+method, gatewayArgs);
	}

    void onResultLogin(JSONClass data)
    {        
        // A null result skips the success check and goes on to load data; only an explicit success
        // of "false" stops the sequence here.
        if (data != null)
        {
            string succ = data["success"];

            if (succ == "false")
            {
                Debug.LogError("Unable to connect to server");
                return;
            }

            LoadingScreen.Finish(); 
        }

        LoadingScreen.CurrentOperation("Login In");

      

        // Load_get_datas is requested only from the Load_log_page callback, so the two calls run
        // one after the other.
        Action<JSONClass> callBackArg = delegate(JSONClass _data)
        {

            LoadingScreen.CurrentOperation("Loading datas");

            Action<JSONClass> callBackArgInternal = delegate(JSONClass o)
            {
                onDatasReceived(o);
            };

            ArrayList getDatasArgs = new ArrayList() { callBackArgInternal };
            

            
            GatewayRequest request = FGGateway.NewExecuteWithCallback("Load_get_datas", getDatasArgs);
            request.progressCallback += onDataLoading;

        };

        ArrayList logPageArgs = new ArrayList() { callBackArg };

        FGGateway.NewExecuteWithCallback("Load_log_page", logPageArgs);
    }


    void onDatasReceived(JSONClass data)
    {
        LoadingScreen.Finish();


        lastReceivedDatas = data;

        // get server time
        serverTime = data["time"];
        
        //Assign Datas___________________

        //playerDatas
        Datas_Player ui = Datas_Player.instance;
        JSONNode player = data["player"];
        // The display name falls back to tmpPseudo when pseudo is missing or empty.
        ui.playerName.text = (string)(string.IsNullOrEmpty(player["pseudo"])? player["tmpPseudo"] : player["pseudo"]);
        ui.level.text = player["xpInfos"]["niveau"];
        ui.level_progress.text = player["xpInfos"]["xp"] + "/" + player["xpInfos"]["xp_max"];
        ui.keys.text= player["energyInfos"]["pe"] + "/" + player["energyInfos"]["pe_max"];
        ui.crist.text = player["cash"];
        ui.diams.text = player["coins"];
        
        Datas_Card.card = data["cartes"];
        Datas_Card.player_card = data["cartes_player"];
        Datas_Text.textes = data["textes"];
        Datas_Text.defines = data["defines"];
        Global.playerToken = player["token"];

        // An empty league node sends the flow through Load_on_load_welcome, whose reply supplies
        // the league; otherwise the league is read from this same payload.
        JSONNode leagueDatas = data["ligue_player"]["ligue"];

        if (string.IsNullOrEmpty(leagueDatas.ToString()))
        {
            Action<JSONClass> callBackArg = delegate (JSONClass _data)
            {
                onLoadWelcome(_data);       
            };

            ArrayList welcomeArgs = new ArrayList(){callBackArg};
            
            GatewayRequest request = FGGateway.NewExecuteWithCallback("Load_on_load_welcome", welcomeArgs);
        }
        else
        {
            // data serves as both arguments, since it holds ligue_player as well as the ligues and
            // textes tables.
            UpdateLeagueDatas(data, lastReceivedDatas);
        }

        LoadingScreen.Finish(); 

        // Once aggregates have arrived, a later data load skips this request.
        if (!receivedAggregats)
        {
            LoadingScreen.CurrentOperation("Loading aggregats");

            Action<JSONClass> callBackAggregats = delegate (JSONClass _data)
            {
                onAggregatsReceived(_data);
            };

            ArrayList aggregatsArgs = new ArrayList() { callBackAggregats };

            GatewayRequest requestAggregats = FGGateway.NewExecuteWithCallback("Collection_getAllCartes", aggregatsArgs);
            requestAggregats.progressCallback += onDataLoading;
        }

    }

	void onAggregatsReceived(JSONClass data)
	{
        // Clearing first keeps Add from failing on keys left by an earlier fill.
        Datas_Text.aggregatsList.Clear();	
        receivedAggregats = true;
		foreach(KeyValuePair<string,JSONNode> id in data["aggregats"].AsObject.getDico()) {
			Datas_Text.aggregatsList.Add(id.Key, id.Value.AsInt);
		}

        LoadingScreen.Finish(); 

        // The menu switch comes only after aggregates arrive, making this the last step of
        // startup.
        MenuManager.ChangeMenu((int)ScreenList.Menu);
    }

	void onLoadWelcome(JSONClass data)
	{
        UpdateLeagueDatas(data, lastReceivedDatas);
	}


	#region Load Data
    void onDataLoading(float progress)
    {
    }
    #endregion

    /// <summary>
    /// leagueDatas supplies the league id and points; plyDatas supplies the league's text key and
    /// the text. Example: league id 3 reads ligues, 3, id_nom, say K, then textes K, and that text
    /// fills the {0} of the _TITRE_CLASSEMENT_LIGUE pattern.
    /// </summary>
    void UpdateLeagueDatas(JSONClass leagueDatas, JSONClass plyDatas) {
        string ligue = leagueDatas["ligue_player"]["ligue"];

        JSONNode textKey = plyDatas["ligues"][ligue]["id_nom"];
        // Double quote characters are removed from the node's ToString text before it goes into
        // the title.
        Datas_Player.instance.ligue.text = string.Format(Translator.tr("_TITRE_CLASSEMENT_LIGUE", "Ligue {0}"), plyDatas["textes"][(string)textKey].ToString().Replace("\"", string.Empty));

        Datas_Player.instance.elo.text = leagueDatas["ligue_player"]["points"];
    }
}
