/*
 * Stores welcome-screen news from the loaded server data along with the server time at load. It
 * pairs that time with the client clock so the current server time can be estimated later.
 */
using System.Collections;
using System;

public class WelcomeDatas
{
    private static WelcomeDatas _instance;

    private ArrayList newsDatas = new ArrayList();
    private ArrayList topClanDatas = new ArrayList();

    private int timeServer;
    private int timeClient;

    /// <summary>
    /// creer le singleton
    /// </summary>
    public static WelcomeDatas instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WelcomeDatas();
            }
            return _instance;
        }
    }

    public void LoadExternal(System.Object data )
    {
        Hashtable dataHT = data as Hashtable;
        // The news list is replaced as given. A missing or non-list entry leaves it null, and only
        // a warning is logged.
        newsDatas = dataHT["news"] as ArrayList;

        if (newsDatas == null || newsDatas.Count == 0)
        {
            UnityEngine.Debug.LogWarning("[WelcomeNews] No news found !");
        }

        this.timeServer = dataHT.getInt("time");
        // The client time is truncated to whole seconds.
        this.timeClient = (int)UnityEngine.Time.realtimeSinceStartup;
    }

    public int GetTime()
    {
        // For example, a server time of 5000 loaded at realtime 12.7 stores 12; at realtime 42.3
        // this returns 5000 + (int)30.3 = 5030.
        return this.timeServer + (int)(UnityEngine.Time.realtimeSinceStartup - this.timeClient);
    }

    public ArrayList GetNewsDatas()
    {
        return newsDatas;
    }

    public ArrayList GetTopClanDatas()
    {
        return topClanDatas;
    }
}
