/*
 * Rotating news carousel on the welcome screen. RefreshNews keeps only the news entries that are
 * active at the current time, builds one dot per entry and loads the first. Update moves to the
 * next entry every ten seconds while rotation is running. Load fills the image, texts, colors and
 * optional countdown from the current entry and marks its dot. A click on the news opens a menu or
 * a URL taken from the entry, and a click on a dot jumps straight to that entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class WelcomeNews : MonoBehaviour
{
	public AsyncImage image;
	public Text txtCategory;
	public Text txtName;
	public Text txtDescription;
	public Transform panelDots;
	public Transform prefabDot;
	public FGTimer timer;
	
	private List<WelcomeDot> dots;
	private int currentIndex;
	/// <summary>
	/// -1 means rotation is off; otherwise it holds the seconds since the current entry was shown.
	/// </summary>
	private float switchTime = -1;
	private float transitionTimeOut = -1;
	private float transitionTimeIn = -1;
	private const int SWITCH_TIME = 10;
	private const float TRANSITION_TIME = 1.0f;
	private ArrayList newsList;
	
	private GameObject[] transitionGOList;
	private static WelcomeNews instance;
	
	public static WelcomeNews GetInstance()
	{
		return instance;
	}
	
	private void Awake()
	{
		WelcomeNews.instance = this;
		
		// The list is also rebuilt whenever the app resumes from pause.
		RefreshNews();
	}
	
	public void SetInstance()
	{
		WelcomeNews.instance = this;
	}
	
	private void OnApplicationPause( bool paused )
	{
		if( !paused )
			this.RefreshNews();
	}

	public void RefreshNews()
	{
		ArrayList baseList = WelcomeDatas.instance.GetNewsDatas();
		
		this.newsList	= new ArrayList();
		int currentTime	= WelcomeDatas.instance.GetTime();

		for( int i = 0; i < baseList.Count; i++ )
		{
			Hashtable table = baseList[i] as Hashtable;
			
			// Entries that have not started yet are dropped, whatever their end or loop settings.
			if( HashtableExtensions.getInt(table,"start_time") > currentTime )
				continue;
			
			// An entry between its start and end time is shown.
			if( currentTime < HashtableExtensions.getInt(table, "end_time") )
			{
				this.newsList.Add( table );
			}
			else
			{
				// Once past its end time, an entry comes back only if duration and loop_offset are
				// both nonzero, which also keeps the modulo below from dividing by zero.
				if( HashtableExtensions.getInt(table,"duration") == 0 || HashtableExtensions.getInt(table,"loop_offset") == 0 )
					continue;
				
				// For example start 1000, loop_offset 600, duration 100 and now 2250 give (2250 -
				// 1000) % 600 = 50, which is below 100, so the entry is shown.
				int currentLoopime = (currentTime - HashtableExtensions.getInt(table,"start_time")) % HashtableExtensions.getInt(table,"loop_offset");
				
				if( currentLoopime < HashtableExtensions.getInt(table,"duration") )
				{
					this.newsList.Add( table );
				}
			}
		}
		
		if( this.dots != null )
		{
			for( int i = dots.Count-1; i >= 0; i-- )
			{
				WelcomeDot dot = this.dots[i];
				// Old dots are destroyed before one new dot is built for each active entry.
				UnityEngine.Object.Destroy( dot.gameObject );
			}
		}
		
		this.dots = new List<WelcomeDot>();
		
		if( this.newsList == null )
			return;
		
		for( int i = 0; i < newsList.Count; i++ )
		{
			WelcomeDot dot = Instantiate( prefabDot ).GetComponent<WelcomeDot>();
			dot.Init( this, i );
			dot.transform.SetParent( panelDots );
			dot.transform.localPosition	= Vector3.zero;
			dot.transform.localScale	= Vector3.one;
			this.dots.Add(dot);
		}
		
		this.currentIndex = 0;
		
		// Rotation starts only when there are at least two entries.
		if( newsList.Count > 1 )
			switchTime = 0;
		
		Load();
	}
	
	private void Update()
	{
		if( switchTime != -1 )
		{
			switchTime += Time.deltaTime;
			
			if( switchTime > SWITCH_TIME  )
			{
				switchTime = 0;
				// Wraps around, so with 3 entries index 2 moves to 0.
				currentIndex = (currentIndex+1)%newsList.Count;
				Load();
			}
		}
		
		if( transitionTimeOut != -1 )
		{
			transitionTimeOut += Time.deltaTime;
			
			float alpha = transitionTimeOut / TRANSITION_TIME;
		}
	}
	
	private void Load()
	{
		if( newsList.Count == 0 )
		{
			// With no active entry the carousel hides itself, and an inactive object also stops
			// getting Update calls.
			this.gameObject.SetActive(false);
			return;
		}
		
		this.gameObject.SetActive(true);
		
		Hashtable table = newsList[currentIndex] as Hashtable;
		
		if( table.ContainsKey("url_image") )
		{
			image.SetImage("cache",table["url_image"].ToString(),1,"png",null,null);
		}
		
		if( table["category_name"] != null )
			txtCategory.text	= table["category_name"].ToString();
		else
			txtCategory.text = string.Empty;
		
		if( table["category_color"] != null )
			txtCategory.color = ColorUtils.HexToColor(table["category_color"].ToString());
		
		if( table["name"] != null )
			txtName.text		= table["name"].ToString();
		else
			txtName.text = string.Empty;
		
		if( table["description"] != null )
			txtDescription.text = table["description"].ToString();
		else
			txtDescription.text = string.Empty;

		if( HashtableExtensions.getInt(table,"show_countdown") == 1 )
		{
			timer.gameObject.SetActive(true);

			int remainingTime = 0;
			int duration = 0;

			// A positive end_time is treated as a fixed window: the time left runs to end_time,
			// and the full length is end minus start.
			if( HashtableExtensions.getInt(table,"end_time") > 0 ) 
			{
				// Non loopable
				remainingTime = HashtableExtensions.getInt(table,"end_time") - WelcomeDatas.instance.GetTime();
				duration = HashtableExtensions.getInt(table,"end_time") - HashtableExtensions.getInt(table,"start_time");
			}
			else
			{
				// Loopable
				remainingTime = HashtableExtensions.getInt(table,"duration") - (WelcomeDatas.instance.GetTime() - HashtableExtensions.getInt(table,"start_time")) % HashtableExtensions.getInt(table,"loop_offset");
				duration = HashtableExtensions.getInt(table,"duration");
			}

			timer.InitTimer(remainingTime,duration);

			// A value of 1 in show_countdown_color shows the countdown in color; any other value
			// shows it grey.
			if( HashtableExtensions.getInt(table,"show_countdown_color") == 1 ) {
				timer.SetGreyMode(false);
			} else {
				timer.SetGreyMode(true);
			}
		}
		else
		{
			timer.gameObject.SetActive(false);
		}
		
		for( int i = 0; i < dots.Count; i++ )
		{
			WelcomeDot dot = dots[i];
			if( dot.GetIndex() == this.currentIndex )
				dot.SetSelected(true);
			else
				dot.SetSelected(false);
		}
	}
	
	public void OnNewsClick()
	{
		if( this.newsList == null || newsList.Count == 0 )
			return;
		
		Hashtable table = newsList[currentIndex] as Hashtable;
		
		// click_function takes priority over a plain url: a JSON object with int "menu" and "args"
		// opens a menu panel, and one with "url" opens that address.
		if( table.ContainsKey("click_function") && table["click_function"].ToString() != string.Empty )
		{
			JSONClass clickFunction = (JSON.Parse(table["click_function"].ToString())).AsObject;
			if( clickFunction.getDico().ContainsKey("menu") )
			{
				int menu = clickFunction["menu"].AsInt;
				int args = clickFunction["args"].AsInt;
				LaunchMenu.get_Instance().OpenPanelWithArgs(menu, args);
			}
			else if( clickFunction.getDico().ContainsKey("url") )
			{
				Application.OpenURL(clickFunction["url"].Value);
			}
			SoundManager.Play("click");
		}
		else if( table.ContainsKey("url") && table["url"].ToString() != string.Empty )
		{
			Application.OpenURL(table["url"].ToString());
			SoundManager.Play("click");
		}
	}
	
	public void OnDotClick( int index )
	{
		// A click on the dot already shown does nothing; any other dot loads its entry and
		// restarts the ten-second wait.
		if( this.currentIndex == index )
			return;
		
		this.switchTime		= 0;
		this.currentIndex	= index;
		Load();
	}
}
