/*
 * Turns an action name and argument list into a gateway request and calls a JSON callback when the
 * reply arrives. NewExecuteWithCallback splits the action into handler and command, takes the
 * callback from the head of the list, serializes the remaining arguments into a JSON array and
 * passes them to GatewayHTTP.Instance; a coroutine on that same component then waits for the
 * request and delivers its data. The serialization helpers map a fixed set of .NET types to
 * SimpleJSON nodes, and the unserialization helpers map nodes back to plain .NET objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;


public class FGGateway : MonoBehaviour {
	public FGGateway(){
		
	}
    /// <summary>
    /// Example: Load_get_datas gives handler Load and command get_datas, as only the first
    /// underscore splits. Replace removes every occurrence of handler plus underscore, not just the
    /// leading one. Without any underscore IndexOf returns -1 and Substring throws. The callback is
    /// removed from the caller's list in place.
    /// </summary>
    public static GatewayRequest NewExecuteWithCallback(string action, System.Collections.ArrayList args)
    {
        string handler = action.Substring(0 , action.IndexOf('_'));
        string command =  action.Replace(handler+"_", string.Empty);

        // A first element that is not an Action<JSONClass> gives a null callback; the request is
        // still sent and its reply dropped.
        Action<JSONClass> callback = args[0] as Action<JSONClass>;
        args.RemoveAt(0);

        // GatewayHTTP.Instance must already be set by that component's Awake.
        GatewayRequest request = GatewayHTTP.Instance.Request(handler, command, SerializeArray(args));
        GatewayHTTP.Instance.StartCoroutine(InternalRoutineNewExecuteWithCallback(request, callback));
        return request;
    }

    private static IEnumerator InternalRoutineNewExecuteWithCallback(GatewayRequest request, Action<JSONClass> callback)
    {
        // keepWaiting is polled once per fixed update until the request is done.
        while (request.keepWaiting)
            yield return new WaitForFixedUpdate();

        if (callback != null)
        {
            // The callback runs when success is absent or true; a reply with success false is
            // never passed on, so callers get no call at all on failure.
            if ((request.GetResponse().Data["success"] != null)?request.GetResponse().Data["success"].AsBool:true)
            {
                callback(request.GetResponse().Data);
            }
        }
    }
    #region serialization functions
        
    private static JSONClass SerializeHashtable(Hashtable hashtable) {
	    JSONClass dict = new JSONClass();

	    foreach (DictionaryEntry pair in hashtable) {
		    dict[pair.Key.ToString()] = SerializeData(pair.Value);
	    }
    	
	    return dict;
    }
	
    private static JSONArray SerializeArray(ArrayList array) {
	    JSONArray list = new JSONArray();

	    foreach (object element in array) {
		    list.Add(SerializeData(element));
	    }
    	
	    return list;
    }


    private static JSONNode SerializeData(object rawObject) {
	    // Types are matched exactly, so a subclass or any unlisted type such as uint or decimal
	    // reaches the exception, and a null element throws on GetType.
	    if (rawObject.GetType().Equals(typeof(Hashtable)))
	    {
			return SerializeHashtable((Hashtable) rawObject);
	    }
	    else if(rawObject.GetType().Equals(typeof(ArrayList)))
	    {
			return  SerializeArray((ArrayList) rawObject);
	    }
	    else if(rawObject.GetType().Equals(typeof(Int32)))
	    {
            return new JSONData((int) rawObject);
	    }
	    else if(rawObject.GetType().Equals(typeof(Int64)))
	    {
            // A long goes as a double, exact up to 2^53, so large ids and millisecond times keep their value.
            return new JSONData((double)(long)rawObject);
		}
		else if(rawObject.GetType().Equals(typeof(string)))
		{
            return new JSONData((string) rawObject);
		}
		else if(rawObject.GetType().Equals(typeof(float)))
		{
            return new JSONData((float) rawObject);
		}
		else if(rawObject.GetType().Equals(typeof(double)))
		{
            return new JSONData((double) rawObject);
		}
		else if(rawObject.GetType().Equals(typeof(Int16)))
		{
            // Int16 and byte are widened to int before wrapping.
            return new JSONData((int)(short) rawObject);
		}
		else if(rawObject.GetType().Equals(typeof(byte)))
		{
            return new JSONData((int)(byte) rawObject);
		}
		else if(rawObject.GetType().Equals(typeof(bool)))
		{
            return new JSONData((bool) rawObject);
		}

		throw new System.Exception("unexpected type : "+rawObject.GetType());
	}
    #endregion
    #region unserialization functions

    /// <summary>
    /// These helpers recurse: objects become Dictionary&lt;string, object&gt;, arrays become
    /// ArrayList, and scalars become int, string, bool, float or double by the node's tag.
    /// </summary>
    private static Dictionary<string, object> UnserializeJsonObject (JSONClass jsonObject)
	{
	    if (jsonObject == null)
	    {
	    	return null;
	    }

	    Dictionary<string, object> dict = new Dictionary<string, object>();

        foreach (KeyValuePair<string, JSONNode> entry in jsonObject)
	    {
	    	dict[entry.Key.ToString()] = UnserializeJsonData(entry.Value);
	    }

	    return dict;
	}
	
	private static ArrayList UnserializeJsonArray (JSONArray jsonArray)
	{
	    if (jsonArray == null)
	    {
	    	return null;
	    }
        
        ArrayList array = new ArrayList();

        foreach (object element in jsonArray)
	    {
	    	array.Add(UnserializeJsonData((JSONNode) element));
	    }

	    return array;
	}
	
	private static object UnserializeJsonData (JSONNode jsonNode)
	{		
		if (jsonNode == null)
		{
			return null;
		}
		else if (jsonNode.Tag == JSONBinaryTag.Class)
		{
			return UnserializeJsonObject(jsonNode.AsObject);
		}
		else if (jsonNode.Tag == JSONBinaryTag.Array)
		{
			return UnserializeJsonArray(jsonNode.AsArray);
		}
		else if(jsonNode.Tag == JSONBinaryTag.IntValue)
		{
			return jsonNode.AsInt;
		}
		else if (jsonNode.Tag == JSONBinaryTag.Value)
		{
			// Value-tagged nodes come back as their string.
			return jsonNode.Value;
		}
		else if (jsonNode.Tag == JSONBinaryTag.BoolValue)
		{
			return jsonNode.AsBool;
		}
		else if (jsonNode.Tag == JSONBinaryTag.FloatValue)
		{
			return jsonNode.AsFloat;
		}
		else if (jsonNode.Tag == JSONBinaryTag.DoubleValue)
		{
			return jsonNode.AsDouble;
		}
		
		// Any other tag throws with the node's runtime type.
		throw new System.Exception("unexpected type : "+jsonNode.GetType());
	}
    #endregion
}
