/*
 * Loads the full card catalogue, caches it on disk, and indexes it for browsing and filtering.
 * Start runs a coroutine that compares a server version number with the cached one and then reads
 * the cached JSON or downloads it. The JSON is parsed into cards, level groups, texts and
 * aggregate counts, and the filter panels are fed along the way. Owned cards are loaded next, and
 * the main panels appear once the card downloader finishes. A loading flag keeps refreshes from
 * overlapping. One instance survives scene changes, and later copies remove themselves in Awake.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public class Pokedex : MonoBehaviour {

	public const string URL_CARD_COUNT = "http://www.cardgame.example/gateway.php?action=Collection_getCountAllCartes";
	public const string URL_CARD_LIST = "http://www.cardgame.example/gateway.php?action=Collection_getAllCartes";
	public const string CARD_LIST_FILE_NAME = "card-list.json";
	public const string CARD_COUNT_FILE_NAME = "card-list-version.txt";

	private static Pokedex instance;

	public RectTransform mainPanel;
	public RectTransform previewSelectionPanel;
	public PanelDownloading downloadingPanel;
	public PanelPaginedCardIcons panelCardIcons;

	//Filter
	public PanelCardGuildFilter panelCardGuildFilter;
	public PanelCardRaceFilter panelCardRaceFilter;
	public PanelCardClassFilter panelCardClassFilter;
	public PanelCardOtherFilter panelCardOtherFilter;
	public PanelSelectFilterButton panelSelectFilterButton;
    public PanelCards panelCards;

	//Loading Panel
	public RectTransform loadingCardListErrorWindow;

	public UnityEngine.UI.Text textNbCardsExist; 
	public UnityEngine.UI.Text text;
	public UnityEngine.UI.Text textNotFound;

	
	private CardsDownloader cardDownloader;
	private string jsonCardListString;
	
	public int getNumberCards()
	{
		// Counts groups, not single cards: a group that holds three levels adds 1.
		return cardGroups.Count();
	}


	//List of all existing cards, the dictionnary key is the card id;

	private Dictionary<int, CardData> cards = new Dictionary<int, CardData>();
	
	//List of cards by group, we should never see cards igroup with the same nuber in this dictionary
	private Dictionary<int, CardData[]> cardGroups = new Dictionary<int, CardData[]>();
	
	//tex which will be shown
	private Dictionary<int, string> texts = new Dictionary<int, string>();
	/// <summary>
	/// Filled from the JSON "aggregats" object and read through GetAggregat, which gives 0 for an
	/// unknown name.
	/// </summary>
	private Dictionary<string, int> aggregats = new Dictionary<string, int>();
	
	//list of cards owned by the player, indexed by card group
	private Dictionary <int, CardData> ownedCards = new Dictionary<int, CardData>();
	
	/// <summary>
	/// Group IDs in the order their first card appears in the JSON, each listed once; FakeOwnCards
	/// walks groups through this list.
	/// </summary>
	private List<int> cardGroupsOrder = new List<int>();
	
	private GlobalCardFilter filter = new GlobalCardFilter();
	
	//Used to know when pokedex is currently loading and fetching json from net, we need to wait before displaying cards	
	private bool pokedexIsLoading = true;
    /// <summary>
    /// Number of distinct guilds, races and classes met while parsing; set to zero in Start and
    /// incremented in parseCardListJsonToData.
    /// </summary>
    private int countGuild;
    private int countRace;
    private int countClass;
	/// <summary>
	/// Version reported by the server, or -1 when the request fails or the reply isn't a number;
	/// also written to the version file after a successful download.
	/// </summary>
	private int netCardListVersion;

	void Awake () {
		//init singleton and prevents multiple instance
		if (instance != null) {
			// Destroy(this) removes only this component and leaves the duplicate's GameObject in
			// place.
			Destroy (this);
			return;
		} 
		
		instance = this;
		
		//Don't destroy the pokedek when changing scenes
		DontDestroyOnLoad(gameObject);
		
		cardDownloader = new CardsDownloader ();

	}

	// Use this for initialization
	void Start () 
	{
		panelSelectFilterButton.gameObject.SetActive(false);
        countGuild = 0;
        countRace = 0;
        countClass = 0;

        loadingCardListErrorWindow.gameObject.SetActive(false);
		Application.targetFrameRate = 60;
		
		// The flag starts true, and RefreshCardList returns early while it is set, so it has to be
		// cleared here for the first refresh to run.
		this.pokedexIsLoading = false;
		RefreshCardList ();
	}

	public static Pokedex GetInstance () {
		return instance;
	}

    public int GetCountGuild()
    {
        return countGuild;
    }

    public int GetCountRace()
    {
        return countRace;
    }

    public int GetCountClass()
    {
        return countClass;
    }

	/***
	 * CARD DOWNLOADER
	 * ***/
	
	public CardsDownloader GetCardDownloader () {
		return this.cardDownloader;
	}
	

	/***
     * CARD LIST
     * ***/
	
	public Dictionary <int, CardData> GetCards () {
		return cards;
	}
	
	public List <int> GetCardGroupsOrder () {
		return cardGroupsOrder;
	}
	
	public Dictionary <int, CardData[]> GetCardGroups () {
		return cardGroups;
	}
	
	public Dictionary <int, CardData> GetCardsOwned () {
		return ownedCards;
	}

    /// <summary>
    /// Marks one randomly chosen card of each group as owned; the int overload of Random.Range
    /// excludes its upper bound, so the index is 0, 1 or 2, one per level slot.
    /// </summary>
    private void FakeOwnCards()
    {
        this.ownedCards.Clear();
        for (int i = 0; i < this.cardGroupsOrder.Count; i++)
        {
            CardData[] cardGroup = this.cardGroups[this.cardGroupsOrder[i]];
            CardData cardData = cardGroup[Random.Range(0, 3)];
            this.ownedCards.Add(this.cardGroupsOrder[i], cardData);
        }
    }

	public bool IsLoading () {
		return this.pokedexIsLoading;
	}

	public bool IsLoaded () {
		// True once at least one card has been parsed; stays false after a failed load.
		return cards.Count > 0;
	}

	public string GetText (int textID) {
		string value = "";
		// On a miss TryGetValue overwrites value with null, so an unknown ID yields null rather
		// than the empty string set above.
		texts.TryGetValue (textID, out value);
		return value;
	}

	public GlobalCardFilter GetCardFilter () {
		return this.filter;
	}

	public int GetAggregat (string aggregatName) {
		int aggregat;
		if (aggregats.TryGetValue (aggregatName, out aggregat)) {
			return aggregat;
		} else {
			Debug.Log ("Aggregat not found in the dictionary: " + aggregatName);
			return 0;
		}
	}
	
	public CardData [] getCardGroup (int cardGroupID) {
		// Both lookups throw KeyNotFoundException for an ID that isn't in the loaded list.
		return this.cardGroups [cardGroupID];
	}
	
	public CardData getCardData (int cardID) {
		return this.cards [cardID];
	}

	/***
	 * LOAD
	 * ***/
	public void RefreshCardList() {

		// Drops a call made during the version check, download or parsing of a running refresh.
		if (IsLoading ()) {
			return;
		}
		
		StartCoroutine (CoroutineRefreshCardsList());

	}
	
	IEnumerator CoroutineRefreshCardsList () {
		this.pokedexIsLoading = true;
		
		// Cleared so that a string left from an earlier run can't pass for a successful load
		// below.
		jsonCardListString = null;
		
		//Get the last card version
		UnityEngine.Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		UnityEngine.Handheld.StartActivityIndicator();
		yield return 0;
		yield return StartCoroutine (RequestCardListVersion ());
		
		//Load local Last Version
		int localCardListVersion = LoadLocalCardListVersion ();
		
		//if local version is matching, we load cache, otherwise we download from Net
		if (this.netCardListVersion <= localCardListVersion) {
			LoadJsonFromCache();
		}

		// Also reached when the cache file is missing, unreadable or empty even though the
		// versions matched.
		if (jsonCardListString == null || jsonCardListString.Length == 0) {
			yield return StartCoroutine(CoroutineLoadJsonFromNet());
		}


		//Stop Waiting cursor
		if (jsonCardListString == null || jsonCardListString.Length == 0) {
			// Both the cache and the download failed; the error window is the only outcome here.
			UnityEngine.Handheld.StopActivityIndicator();
			loadingCardListErrorWindow.gameObject.SetActive(true);
			//Error
		} else {
			parseCardListJsonToData (jsonCardListString);
			jsonCardListString = null;
			
			// Owned IDs are looked up in cards, so this has to come after parsing.
			this.LoadOwnedCards();
			
			//if no ownedCards, we use a fake ownerCard for testing purpose
            if (this.ownedCards.Count == 0)
            {
                FakeOwnCards();
            }
			UnityEngine.Handheld.StopActivityIndicator();
			
			this.cardDownloader.StartDownloads (this);
			
			// Cleared before waiting on downloads, so IsLoading already reports false while card
			// assets are still downloading.
			this.pokedexIsLoading = false;

			//Wait the cards donwload to end
			while (!this.cardDownloader.isDone() ||  downloadingPanel.downloadingContainerPanel.transform.childCount > 0) {
				yield return 0;
			}

            yield return new WaitForSeconds(1);

			Destroy(downloadingPanel.gameObject);
			// From here on GetCardDownloader returns null.
			this.cardDownloader = null;

			this.panelCards.gameObject.SetActive(true);
			this.mainPanel.gameObject.SetActive(true);
			this.panelCardIcons.RefreshIcons();
            this.panelSelectFilterButton.CollapseFilter();
		}
		
		// Also reached on the error path, which lets a later RefreshCardList retry; countCards
		// runs whether or not parsing happened.
		this.pokedexIsLoading = false;
		this.filter.countCards ();
	}
	
	/** Returns the Card Version from the Net **/
	IEnumerator RequestCardListVersion () {
		WWW requestCardCount = new WWW(URL_CARD_COUNT);
		requestCardCount.threadPriority = ThreadPriority.Low;
		
		// Yielding the WWW suspends the coroutine until the request completes.
		yield return requestCardCount;
		
		
		if (requestCardCount.error != null)
		{
			netCardListVersion = -1;
			Debug.Log("Failed to retrieve cards count");
		} 
		else 
		{
			// A non-numeric reply (a server error page) counts as a failed request.
			if (!int.TryParse (requestCardCount.text, out netCardListVersion))
				netCardListVersion = -1;
		}
	}
	
	/** Returns the Card Version from the Cache **/
	private int LoadLocalCardListVersion () {
		int version = -1;
		StreamReader sr = null;
		
		try  
		{  
			sr = new StreamReader(Application.persistentDataPath + "/" + CARD_COUNT_FILE_NAME);
			string localVersion = sr.ReadToEnd();
			// int.Parse accepts the trailing newline that WriteLine leaves in the file; a missing
			// file or non-numeric text falls to the catch and gives -1, so any server version of 0
			// or more then forces a download.
			version = int.Parse (localVersion);
		}
		catch (System.Exception) 
		{
			/* do nothing */
		}	
		finally 
		{
			if (sr != null) {
				sr.Close();
			}
		}
		return version;
	}
	
	/** Returns the Card List from Cache **/
	void LoadJsonFromCache () {
		try  
		{  
			StreamReader sr = new StreamReader(Application.persistentDataPath + "/" + CARD_LIST_FILE_NAME);
			this.jsonCardListString = sr.ReadToEnd();
		}
		catch (System.Exception) 
		{
			// jsonCardListString stays null here, which sends the coroutine to the download step.
			Debug.Log("info : cache card list file not found, trying to download from net");          
		}	
	}
	
	IEnumerator CoroutineLoadJsonFromNet()
	{
		WWW request = new WWW(URL_CARD_LIST);
		request.threadPriority = ThreadPriority.Low;
		
		yield return request;
		
		if (request.error != null)
		{
			Debug.Log("Failed to retrieve cards list");
		} 
		else
		{
			// The list is written before the version file, so if writing the list throws, the old
			// version stays on disk; a failed version request stores -1, and the next successful
			// check then forces a fresh download.
			SaveToCache(request.text);
			jsonCardListString = request.text;
			SaveCardListVersion();
		}
	}
	
	//Save the last version to cache
	private void SaveCardListVersion () {
		StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/" + CARD_COUNT_FILE_NAME);
		sw.WriteLine(netCardListVersion.ToString());
		sw.Close ();
	}
	
	private void SaveToCache(string jsonString) {
		StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/" + CARD_LIST_FILE_NAME);
		sw.WriteLine(jsonString);
		sw.Close ();
		
	}
	
	private void LoadOwnedCards () {
		this.ownedCards.Clear();
		
		string [] ownedCardList = null;
		
		// The file holds comma-separated card IDs, e.g. "12,40,7".
		string filePath = FileUtils.GetExternalSharedFolderPath() + "/card_player_list.txt";
		
		if (File.Exists(filePath)) {
			
			ownedCardList = File.ReadAllText(filePath).Split (',');
			
		} 
		
		if (ownedCardList == null) {
			Debug.Log ("No Owned cards founds");
			return;
		}
		
		int[] cardIDs = new int [ownedCardList.Length];
		
		for (int i=0;i<ownedCardList.Length;i++) {
			// One bad entry abandons the whole list before anything is added, e.g. "12,x", or the
			// empty last entry of "12,40,"; the caller then falls back to FakeOwnCards.
			if (!int.TryParse (ownedCardList[i], out cardIDs[i])) {
				Debug.Log ("Pokedex : Failed when loading owned cards : Bad value : " + ownedCardList[i]);
				return;
			}
		}
		
		foreach (int id in cardIDs) {
			// An unknown ID is passed over; of two owned cards of one group, the later one is kept.
			CardData card;
			if (cards.TryGetValue (id, out card))
				this.ownedCards [card.GetGroup()] = card;
		}
		
	}
	
	void parseCardListJsonToData(string jsonString) {
	
		// The five dictionaries are rebuilt from scratch on each parse.
		cardGroups.Clear();
		cardGroupsOrder.Clear();
		cards.Clear();
		texts.Clear();
		aggregats.Clear();

		JSONNode jsonObject = JSON.Parse (jsonString);
		
        HashSet<int> guildIDSet = new HashSet<int>();
        HashSet<int> classIDSet = new HashSet<int>();
        HashSet<int> raceIDSet = new HashSet<int>();


        foreach (JSONNode cardObj in jsonObject ["cards_list"].Children) {

			CardData cardData = new CardData (cardObj);
			
			
			// Add throws on a repeated card ID, which aborts the parse.
			cards.Add (cardData.GetID(), cardData);
						
			CardData [] group;

			if (!cardGroups.TryGetValue (cardData.GetGroup(), out group)) {

                // Each group has three slots indexed by level minus one, so levels must be 1 to 3;
                // a level-2 card goes in slot 1, and a level absent from the JSON leaves its slot
                // null.
                group = new CardData[3];
				group[cardData.GetLevel() - 1] = cardData;
				cardGroups.Add (cardData.GetGroup(), group);

                // Class, guild and race are read only from the first card seen in each group; each
                // new ID adds one filter entry and raises its count by one.
                if (!classIDSet.Contains(cardData.GetClass().GetID()))
                {
                    this.panelCardClassFilter.AddClassToFilter(cardData.GetClass());                    
                    classIDSet.Add(cardData.GetClass().GetID());
                    this.countClass++;                   
                }
                this.panelCardClassFilter.UpdateSize();


                if (!guildIDSet.Contains(cardData.GetGuild().GetID()))
                {
                    this.panelCardGuildFilter.AddGuildToFilter(cardData.GetGuild());
                    guildIDSet.Add(cardData.GetGuild().GetID());
                    this.countGuild++;
                }
                this.panelCardGuildFilter.UpdateSize();

                if (!raceIDSet.Contains(cardData.GetRace().GetID()))
                {
                    this.panelCardRaceFilter.AddRaceToFilter(cardData.GetRace());
                    raceIDSet.Add(cardData.GetRace().GetID());
                    this.countRace++;
                }
                this.panelCardRaceFilter.UpdateSize();

                this.cardGroupsOrder.Add(cardData.GetGroup());

			} else {
				group[cardData.GetLevel() - 1] = cardData;
			}
		}

		
		JSONClass textObject = jsonObject ["text"].AsObject;
		
		for (int i=0;i<textObject.Count;i++) {
			string key = textObject.getDico().Keys.ElementAt(i);
			// Keys must be integer strings; "7" and "07" would both become 7, and Add would throw
			// on the second.
			int intKey = int.Parse(key);
			string value = textObject[key];
			texts.Add (intKey, value);
		}


		JSONClass aggregatObject = jsonObject ["aggregats"].AsObject;
		
		for (int i=0;i<aggregatObject.Count;i++) {
			string key = aggregatObject.getDico().Keys.ElementAt(i);
			int value = aggregatObject[key].AsInt;
			// Aggregate keys stay strings, so they are looked up by name.
			aggregats.Add (key, value);
		}
	}
}
