/*
 * Replaces bracketed keywords in the attached HyperText with quad icon tags, so "[xp]" becomes
 * <quad class="xp">. Start builds the keyword table once, first from fixed entries and then from
 * one entry per aggregat, and formats the initial text. LateUpdate formats the text again whenever
 * it differs from the last formatted result.
 */
using UnityEngine;
using System.Collections.Generic;
using Candlelight.UI;
[RequireComponent(typeof(HyperText))]
public class EredanPseudo : MonoBehaviour
{
    // ####################################################################
    // Substructure
    // ####################################################################
    public class EredanPseudoIcoDBInfo
    {
        public string token;
        public string className;

        public EredanPseudoIcoDBInfo(string _token, string _className)
        {
            token = _token;
            className = _className;
        }
    }

    public class EredanPseudoIcoDB
    {
        public List<EredanPseudoIcoDBInfo> infos = new List<EredanPseudoIcoDBInfo>();
        public char openDelimiter;
        public char closeDelimiter;
        private string openDelimiterStr;
        private string closeDelimiterStr;

        /// <summary>
        /// Expects at least two characters: the first is the opening delimiter and the second is
        /// the closing one.
        /// </summary>
        public EredanPseudoIcoDB(string _delimiters)
        {
            openDelimiter = _delimiters[0];
            closeDelimiter = _delimiters[1];
            openDelimiterStr = openDelimiter.ToString();
            closeDelimiterStr = closeDelimiter.ToString();
        }

        public void register(string _keyword, string _className)
        {
            // With the delimiters "[]", register("ROUGE", "red") gives the token "[ROUGE]".
            string token = openDelimiter + _keyword + closeDelimiter;

            infos.Add(new EredanPseudoIcoDBInfo(token, _className));
        }

        public string format(string _str)
        {
            string res = _str;

            foreach (EredanPseudoIcoDBInfo info in infos)
                res = res.Replace(info.token, "<quad class=\"" + info.className + "\">");

            return res;
        }

        public bool needsUpdate(string _str)
        {
            // True when both delimiter characters appear anywhere, in any order, not only as a
            // matching pair.
            if (_str.Contains(openDelimiterStr) && _str.Contains(closeDelimiterStr))
                return true;
            return false;
        }
    }

    // ####################################################################
    // Members
    // ####################################################################
    private EredanPseudoIcoDB db;
    private bool isInit = false;

    private HyperText myHyperText;
    private string previousText = string.Empty;

    // ####################################################################
    // MonoBehaviour Methods
    // ####################################################################
    void Start()
    {
        if (!isInit)
        {
            db = DBInit();
            isInit = true;
        }

        myHyperText = GetComponent<HyperText>();
        myHyperText.text = db.format(myHyperText.text);

        // Stores the formatted text, so the next LateUpdate sees no change and does not format it
        // again.
        previousText = myHyperText.text;
    }

    void LateUpdate()
    {
        if (myHyperText.text != previousText)
        {
            myHyperText.text = db.format(myHyperText.text);
            previousText = myHyperText.text;
        }
    }

    private static EredanPseudoIcoDB DBInit()
    {
        EredanPseudoIcoDB db = new EredanPseudoIcoDB("[]");
        

        // Icones prédéfinies
        db.register("xp", "xp");
        db.register("JAUNE", "yellow");
        db.register("ROUGE", "red");
        db.register("BLEU", "blue");
        db.register("NOIR", "black");
        db.register("etoile_maitre", "master_star");
        db.register("Sv", "sv");
        db.register("SV", "sv_nb");
        db.register("Ex", "ex");
        db.register("EX", "ex_nb");
        db.register("cash", "cash");
        db.register("feez", "feez");
        db.register("trophee", "trophee");

        // Aggregats divers
        Dictionary<string, object> aggregats = AggregatsData.instance.GetAllDatas();

        foreach (KeyValuePair<string, object> aggregat in aggregats)
            db.register((string)aggregat.Value, aggregat.Key);

        return db;
    }
}
