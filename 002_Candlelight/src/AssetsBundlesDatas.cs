/*
 * Keeps a shared table mapping each asset bundle's "name" to its integer "version", filled through
 * the base loader.
 */
using UnityEngine;
using System.Collections;

public class AssetsBundlesDatas : DatasFromServer
{
	private static AssetsBundlesDatas _instance;
	
	public AssetsBundlesDatas() : base()
	{
	}
	
	public static AssetsBundlesDatas instance 
	{ 
		get
		{
			if (_instance == null)
			{
				_instance = new AssetsBundlesDatas();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Entries are keyed by name, so when two records share a name the last version wins.
	/// </summary>
	protected override void AddValue(string key, object value)
	{
		Hashtable jsonHashtable = value as Hashtable;
		key = jsonHashtable.getString("name");
		this.datas[key] = jsonHashtable.getInt("version");
	}
}
