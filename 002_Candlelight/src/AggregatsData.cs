/*
 * Keeps a shared table mapping each record's "id" to its "slug". The base loader fills it, and
 * getAllSlugs returns the slugs ordered by numeric id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AggregatsData : DatasFromServer
{
	private static AggregatsData _instance;
	
	public AggregatsData() : base()
	{
	}
	
	/// <summary>
	/// The key passed in by the loader is ignored and replaced by the record's "id". A later record
	/// with the same id therefore overwrites the earlier slug.
	/// </summary>
	protected override void AddValue (string key, object value)
	{
		Hashtable jsonHashtable = value as Hashtable;
		key = jsonHashtable.getString("id");
		this.datas[key] = jsonHashtable.getString("slug");
	}
	
	public List<string> getAllSlugs()
	{
		List<string> keyList = new List<string>();
		// Keys are compared as integers, so ids "10" and "2" yield the slug for 2 first. An id
		// that is not numeric makes int.Parse throw.
		foreach (KeyValuePair<string, object> entry in this.datas.OrderBy(o => int.Parse(o.Key)))
		{
			keyList.Add((string)entry.Value);
		}
		return keyList;
	}
	
	public void printAllSlugs()
	{
		List<string> keyList = this.getAllSlugs();
		foreach (string key in keyList)
		{
			Debug.Log(key);
		}
	}
	
	public static AggregatsData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AggregatsData();
			}
			return _instance;
		}
	}
}
