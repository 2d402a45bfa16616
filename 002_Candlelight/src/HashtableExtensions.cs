/*
 * Typed readers for a non-generic Hashtable. Each returns a default (null, 0 or false) when the
 * key is absent, and otherwise parses the stored value's ToString text.
 */
using UnityEngine;
using System.Collections;

public static class HashtableExtensions{
	
	public static string getString(this System.Collections.Hashtable table, object key){
		if (!table.ContainsKey (key)) {
			return null;
		}

		object value = table [key];
		// A key stored with a null value yields null, the same as a missing key.
		if (value == null) {
			return null;
		}
		return value.ToString ();
	}
	
	public static int getInt(this System.Collections.Hashtable table, object key){
		if (!table.ContainsKey (key)) {
			return 0;
		}
		object value = table [key];
		// Parsing the text form lets both boxed numbers and strings such as "42" work; non-numeric
		// text makes Parse throw.
		return int.Parse (value.ToString());
	}

	public static float getFloat(this System.Collections.Hashtable table, object key){
		if (!table.ContainsKey (key)) {
			return 0;
		}
		object value = table [key];
		return float.Parse (value.ToString());
	}

	public static bool getBool(this System.Collections.Hashtable table, object key){
		if (!table.ContainsKey (key)) {
			return false;
		}
		object value = table [key];
		return bool.Parse (value.ToString());
	}

	public static double GetDouble(this System.Collections.Hashtable table, object key){
		if (!table.ContainsKey (key)) {
			return 0;
		}
		object value = table [key];
		return double.Parse (value.ToString ());
	}

	public static long GetLong(this System.Collections.Hashtable table, object key){
		if (!table.ContainsKey (key)) {
			return 0;
		}
		object value = table [key];
		return long.Parse (value.ToString ());
	}

	public static bool isSet(this System.Collections.Hashtable table, object key){
		if (!table.ContainsKey (key)) {
			return false;
		}

		object value = table[key];
		// True only when the key exists and its value is not null, which are exactly the cases
		// where getString returns text.
		return value != null;
	}
}
