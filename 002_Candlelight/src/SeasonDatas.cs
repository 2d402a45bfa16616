/*
 * Lazily created singleton that holds the current season's start and end values, refreshed by a
 * server request.
 */
using System.Collections;

/// <summary>
/// Season bounds, both 0 until Update gets them from the server.
/// </summary>
public class SeasonDatas{

    #region singleton
    public static SeasonDatas instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SeasonDatas();
            }
            return _instance;
        }
    }

    private static SeasonDatas _instance = null;
    #endregion

    public int start = 0;
    public int end = 0;

    public void Update()
    {
        // The request is asynchronous, so start and end change only when the reply arrives. A
        // reply without "season" keeps the previous values.
        FGateway.ExecuteWithCallback("DataLoader_getSeasonDatas", new Hashtable(), (_result) => {
            Hashtable resultH = _result as Hashtable;
            if (resultH != null && resultH.ContainsKey("season"))
            {
                Hashtable season = resultH["season"] as Hashtable;
                start = season.getInt("start");
                end = season.getInt("end");
            }
        });
    }
}
