/*
 * Keeps a shared table of region entries keyed by code, built from JSON through the base loader.
 * Lookups upper-case the requested code, so stored codes are expected in upper case. GetIcon loads
 * flag sprites from Resources and caches them in a static dictionary. getAllRegions and
 * printOrderedByName apply the same three-level ordering.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LocalizationDatas : DatasFromServer
{
	private static LocalizationDatas _instance;
	
	public class LocalizationData
	{
		public string code;
		public string name;
		public string fullName;
		public string continentCode;
		public bool isContinent;
		
		/// <summary>
		/// A region with an empty continentCode is treated as a continent itself. A null
		/// continentCode would make the Length check throw.
		/// </summary>
		public LocalizationData(Hashtable _hashtable)
		{
			this.code = _hashtable.getString("code");
			this.name = _hashtable.getString("name");
			this.fullName = _hashtable.getString("fullName");
			this.continentCode = _hashtable.getString("continentCode");
			this.isContinent = (this.continentCode.Length == 0);
		}
	}
	
	public LocalizationDatas() : base()
	{
	}
	
	static Dictionary<string, Sprite> iconDictionary = new Dictionary<string, Sprite>();
	
	protected override void AddValue (string key, object value)
	{
		Hashtable jsonHashtable = value as Hashtable;
		LocalizationData newLocalizationData = new LocalizationData(jsonHashtable);
		// Re-keyed by "code", so duplicate codes keep the last entry.
		key = jsonHashtable.getString("code");
		this.datas[key] = newLocalizationData;
	}
	
	public string getNameFromCode (string _code)
	{
		// "UNDEFINED", in any letter case, maps to "World". An unknown code is returned as given,
		// in its original case.
		string uppercaseCode = _code.ToUpper ();
		if (uppercaseCode == "UNDEFINED")
			return "World";
		if (this.datas.ContainsKey(uppercaseCode))
			return ((LocalizationData)this.datas[uppercaseCode]).name;
		return _code;
	}
	
	public LocalizationData getLocalizationFromCode (string _code)
	{
		string uppercaseCode = _code.ToUpper ();
		if (this.datas.ContainsKey(uppercaseCode))
			return ((LocalizationData)this.datas[uppercaseCode]);
		return null;
	}
	
	public static Sprite GetIcon (string _code)
	{
		// An empty or undefined code falls back to the "W" flag. The cache is keyed by the code as
		// given, so "fr" and "FR" are cached separately. A sprite that is not found is cached as
		// null and returned as null.
		if (_code.ToUpper () == "UNDEFINED" || _code.Equals(string.Empty))
			return GetIcon("W");
		
		if (iconDictionary.ContainsKey(_code) == false)
			iconDictionary [_code] = Resources.Load<Sprite> ("CountryFlags/" + _code);
		
		return iconDictionary [_code];
	}
	
	public List<LocalizationData> getAllRegions()
	{
		List<LocalizationData> localizationList = new List<LocalizationData>();
		// LINQ OrderBy sorts stably, so the last OrderBy is the primary key. The entry named
		// "World" comes first, then continents, then everything else, and each group is sorted by
		// name.
		foreach (KeyValuePair<string, object> entry in this.datas.OrderBy(o => ((LocalizationData)o.Value).name).OrderBy(o => !((LocalizationData)o.Value).isContinent).OrderBy(o => ((LocalizationData)o.Value).name != "World"))
		{
			localizationList.Add((LocalizationData)entry.Value);
		}
		return localizationList;
	}
	
	public void printOrderedByName()
	{
		foreach (KeyValuePair<string, object> entry in this.datas.OrderBy(o => ((LocalizationData)o.Value).name).OrderBy(o => !((LocalizationData)o.Value).isContinent).OrderBy(o => ((LocalizationData)o.Value).name != "World"))
		{
			LocalizationData localizationData = (LocalizationData)entry.Value;
			Debug.Log(localizationData.name);
		}
	}
	
	public static LocalizationDatas instance 
	{ 
		get
		{
			if (_instance == null)
			{
				_instance = new LocalizationDatas();
			}
			return _instance;
		}
	}
}
