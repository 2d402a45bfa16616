/// <summary>
/// Season bounds, both 0 until set; Update does nothing at present.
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
    }
}
