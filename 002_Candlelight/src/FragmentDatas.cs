/*
 * Keeps per-type fragment counts from the server in a lazily created singleton. UpdateDatas
 * fetches them, clears the list and reloads it through the inherited LoadExternal. It then records
 * the last donation time, refreshes the team chat and marks the data loaded. The cooldown methods
 * combine lastDonation with a game-defined cooldown and the server time, and lookups scan the list
 * linearly.
 */
using System.Collections.Generic;
using System.Collections;

public class FragmentDatas : DatasFromServer
{

    public class FragmentInfo
    {
        public int id;
        public int totalAmount;
        public int neededFragments = 100;

        public FragmentInfo(Hashtable _data)
        {
            id = _data.getInt("id");
            totalAmount = _data.getInt("total_amount");
            neededFragments = _data.getInt("needed_fragments");
        }

    }

    #region singleton

    public static FragmentDatas instance
    {
        get
        {
            // The object is created on first access, and every static caller shares it.
            if (_instance == null)
            {
                _instance = new FragmentDatas();
            }
            return _instance;
        }
    }

    private static FragmentDatas _instance = null;

    #endregion

    private List<FragmentInfo> fragments = new List<FragmentInfo>();
    [UnityEngine.HideInInspector]
    public int lastDonation;
    [UnityEngine.HideInInspector]
    public bool loaded = false;
    private string cooldownFormatString = string.Empty;

    public static void UpdateDatas()
    {
        FGateway.ExecuteWithCallback("DataLoader_getFragmentDatas", new Hashtable(), (_result) => {
            // A result that is not a Hashtable leaves the previous data and the loaded flag
            // unchanged.
            if (_result is Hashtable)
            {
                Hashtable resultH = _result as Hashtable;
                // The list is emptied first so that a reload does not append duplicates to it.
                instance.clean();
                instance.LoadExternal(resultH["fragments"]);
                if (resultH.ContainsKey("last_donation"))
                {
                    instance.lastDonation = (int)resultH["last_donation"];
                }
                TeamChatWindow.instance.LoadFragments();

                // This is set last, so code that checks loaded sees the list, lastDonation and
                // team chat already updated.
                instance.loaded = true;
            }
        });
    }

    public bool canRequestFragments()
    {
        // For example, lastDonation 1000 and a cooldown of 10000 allow a new request once the
        // server time reaches 11000.
        return lastDonation + GDDefines.GetInt("REQUEST_ENTITY_COOLDOWN")  <= App.GetServerTime();
    }

    public string getCooldownString()
    {
        // The translated format is fetched once and cached; an empty string means it has not been
        // fetched yet.
        if (cooldownFormatString.Length <= 0)
        {
            cooldownFormatString = TextManager.Tr("_REQUEST_ENTITY_COOLDOWN_FMRT", "{0}h {1}min");
        }
        // With the numbers above at server time 3000, 8000 seconds are left: 2 hours and
        // (8000-7200)/60 = 13 minutes, giving "2h 13min" with the default format.
        int timeLeft = lastDonation + GDDefines.GetInt("REQUEST_ENTITY_COOLDOWN") - App.GetServerTime();
        int hours= timeLeft/3600;
        int minutes = (timeLeft - hours*3600) / 60;
        return string.Format(cooldownFormatString, hours, minutes);
    }

    protected override void AddValue(string key, object value)
    {
        // Hook for the inherited loader. Each entry becomes one FragmentInfo, kept both in the
        // list and in datas under its key.
        FragmentInfo info = new FragmentInfo(value as Hashtable);
        fragments.Add(info);
        datas[key] = info;
    }

    public static void SetImage(AsyncImage _asyncImage, int _id)
    {
        _asyncImage.SetImage("LD/maquette", "" + _id + ".png", 1, "png", null, null);
    }

    public List<FragmentInfo> getFragmentDatas()
    {
        return fragments;
    }

    public void clean()
    {
        fragments.Clear();
    }

    public int getAmountOfFragment(int _fragmentType)
    {
        // Returns the first entry with a matching id, or 0 when none matches.
        foreach (FragmentInfo value in fragments)
        {
            if (value.id == _fragmentType)
            {
                return value.totalAmount;
            }
        }
        return 0;
    }

    public FragmentInfo getFragmentInfo(int _fragmentType)
    {
        foreach (FragmentInfo value in fragments)
        {
            if (value.id == _fragmentType)
            {
                return value;
            }
        }
        // Returns null when no entry has the id.
        return null;
    }
}
