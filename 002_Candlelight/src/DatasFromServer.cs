/*
 * Base for tables built from parsed JSON. LoadExternal swaps in a fresh dictionary, routes each
 * entry through the overridable AddValue, and records whether loading succeeded. Subclasses use
 * AddValue to choose their own key and value shape.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DatasFromServer
{
	protected DatasFromServerState state = DatasFromServerState.Unloaded;
	protected Dictionary<string, object> datas = new Dictionary<string, object>();
	
	public DatasFromServer()
	{
	}
	
	public DatasFromServerState GetState()
	{
		return this.state;
	}
	
	/// <summary>
	/// Hashtable entries are offered with their own keys, and ArrayList entries with their index as
	/// the key ("0", "1", ...). Any other input leaves an empty table in the Unloaded state.
	/// Because the dictionary is replaced first, every reload drops the earlier data.
	/// </summary>
	public void LoadExternal(object listObject)
	{
		this.datas = new Dictionary<string, object>();
		
		if (listObject is Hashtable)
		{
			Hashtable jsonArray = listObject as Hashtable;
			foreach (object key in jsonArray.Keys)
			{
				string stringKey = key.ToString();
				AddValue(stringKey, jsonArray[stringKey]);
			}
		}
		else if (listObject is ArrayList)
		{
			ArrayList jsonArray = listObject as ArrayList;
			for (int i=0 ; i<jsonArray.Count ; i++)
			{
				string key = i.ToString();
				AddValue(key, jsonArray[i]);
			}
		}
		else
		{
			this.state = DatasFromServerState.Unloaded;
			return;
		}
		
		this.state = DatasFromServerState.Loaded;
	}
	
	protected virtual void AddValue(string key, object value)
	{
		this.datas[key] = value;
	}
	
	/// <summary>
	/// Returns the live dictionary held by the field, so a later LoadExternal leaves old references
	/// pointing at the old table.
	/// </summary>
	public Dictionary<string, object> GetAllDatas()
	{
		return this.datas;
	}
}
