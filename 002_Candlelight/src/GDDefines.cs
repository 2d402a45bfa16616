/*
 * Loads typed game constants from JSON into a shared table and exposes them through static typed
 * getters. AddValue converts each raw value according to its declared "type" string and stores the
 * pair as a GDDefine. The getters look entries up through GetDefine and throw when a key is
 * missing or its type does not fit. replaceText uses the same table to expand #GD_...# tokens in
 * text, then formats percentage and ratio tokens. The table must be loaded through LoadExternal
 * before any getter or replaceText can find a value.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using SimpleJSON;

public class GDDefines : DatasFromServer
{
	/// <summary>
	/// Holds the declared type string next to the converted value. The value is a bool, float, int,
	/// Hashtable, ArrayList or string, depending on the type.
	/// </summary>
	public struct GDDefine
	{
		public string type;
		public object value;
		
		public GDDefine(string type, object value)
		{
			this.type = type;
			this.value = value;
		}
	}
	
	public const string DEFINE_TYPE_INTEGER 	= "number";
	public const string DEFINE_TYPE_FLOAT 		= "float";
	public const string DEFINE_TYPE_BOOL 		= "bool";
	public const string DEFINE_TYPE_JSON_OBJECT = "object";
	public const string DEFINE_TYPE_JSON_ARRAY 	= "array";
	public const string DEFINE_TYPE_STRING 		= "string";
	
	private static GDDefines _instance;
	
	public GDDefines() : base()
	{
	}
	
	/// <summary>
	/// The key comes from the loader: either the JSON object key or the array index. Bool, float
	/// and number values are parsed from their text form. Object and array values keep the parsed
	/// structure. Every other type, including "string", is stored as text. An unparsable value
	/// makes Parse throw.
	/// </summary>
	protected override void AddValue(string key, object value)
	{
		Hashtable jsonHashtable = value as Hashtable;
		
		string type	= jsonHashtable["type"].ToString();
		object defineValue	= jsonHashtable["value"];
		
		switch (type)
		{
			case DEFINE_TYPE_BOOL:
			{
				defineValue = bool.Parse(defineValue.ToString());
				break;
			}
			case DEFINE_TYPE_FLOAT:
			{
				defineValue = float.Parse(defineValue.ToString());
				break;
			}
			case DEFINE_TYPE_INTEGER:
			{
				defineValue = int.Parse(defineValue.ToString());
				break;
			}
			case DEFINE_TYPE_JSON_OBJECT:
			{
				break;
			}
			case DEFINE_TYPE_JSON_ARRAY:
			{
				break;
			}
			default:
			{
				defineValue = defineValue.ToString();
				break;
			}
		}
		
		this.datas[key] = new GDDefine(type, defineValue);
	}
	
	/*
		Ex : score = score * percentage
			 score*#GD_CONSTANT#;
	*/
	public static string replaceText(string str)
	{
		if (str != null)
		{
			// Matches tokens such as #GD_SPEED# or #GD_LIST[2]#. The index is a single digit.
			string replacePattern = @"#GD_([0-9A-Z_]+)(\[[0-9]\])?#";
			Regex replaceRegex = new Regex(replacePattern);
			MatchCollection matches = replaceRegex.Matches(str);
			foreach (Match match in matches)
			{
				if (match.Success)
				{
					// Drops the 4-character "#GD_" prefix and the closing "#". For example,
					// "#GD_SPEED#" (length 10) gives Substring(4, 5) = "SPEED".
					string key = match.Value.Substring(4, match.Value.Length-5);
					
					// Search for element in a ARRAY
					string patternElementInArray = @"\[[0-9]\]";
					Regex replaceEltRegex = new Regex(patternElementInArray);
					MatchCollection eltMatches = replaceEltRegex.Matches(key);
					if (eltMatches.Count > 0 && eltMatches[0].Success)
					{
						// For "LIST[2]" the index is 2, and removing "[2]" leaves the lookup key
						// "LIST". The stored value must be an ArrayList for the cast to succeed.
						int tabIndex = int.Parse(eltMatches[0].Value.Substring(1, 1));
						key = key.Replace(eltMatches[0].Value, string.Empty);
						
						GDDefine define;
						if (instance.GetDefine(key, out define))
						{
							// Get Value in Array
							string value = ((ArrayList)define.value)[tabIndex].ToString();
							// String.Replace swaps every occurrence, so a repeated token is
							// handled on its first match. Keys not in the table leave the token
							// untouched.
							str = str.Replace(match.Value, value);
						}
					}
					// Value from DEFINE is NOT an Array
					else
					{
						GDDefine define;
						if (instance.GetDefine(key, out define))
						{
							string value = define.value.ToString();
							str = str.Replace(match.Value, value);
						}
					}
				}
			}
			
			// Runs after the GD pass, so a GD token inside the percentage token has already become
			// a number.
			string percentagePattern = @"#PERCENTAGE_([0-9\.]+)#";
			Regex percentageRegex = new Regex(percentagePattern);
			MatchCollection percentageMatches = percentageRegex.Matches(str);
			foreach (Match match in percentageMatches)
			{
				// Strips the 12-character "#PERCENTAGE_" prefix and the closing "#". A fraction is
				// scaled to a percent, so "#PERCENTAGE_0.25#" becomes "25", while
				// "#PERCENTAGE_40#" stays "40".
				float value = float.Parse(match.Value.Substring(12, match.Value.Length-13));
				if (value <= 1)
				{
					str = str.Replace(match.Value, (value*100).ToString());
                }
                else
                {
                    str = str.Replace(match.Value, value.ToString());
                }
			}
			
			string percentageRaiseToConvertedPattern = @"#RAISE_CONVERT_([0-9A-Z_#\.]+)(\[[0-9]\])?#";
			Regex percentageRaiseToConvertedRegex = new Regex(percentageRaiseToConvertedPattern);
			MatchCollection percentageRaiseToConvertedMatches = percentageRaiseToConvertedRegex.Matches(str);
			foreach (Match match in percentageRaiseToConvertedMatches)
			{
				// Strips the 15-character "#RAISE_CONVERT_" prefix and the closing "#", then
				// splits on '_'. "#RAISE_CONVERT_3_4#" gives 3 / 4 * 100 = 75, truncated to an
				// int.
				string[] parts = match.Value.Substring(15, match.Value.Length-16).Split('_');
				int value = (int)(float.Parse(parts[0]) / float.Parse(parts[1]) * 100);
				str = str.Replace(match.Value, value.ToString ());
			}
			
			return str;
		}
		return str;
	}
	
	/// <summary>
	/// Accepts only entries declared as "number". For a missing key, the message shows an empty
	/// type because the default GDDefine holds nulls.
	/// </summary>
	public static int GetInt(string defineKey)
	{
		GDDefine define;
		if (instance.GetDefine(defineKey, out define) && DEFINE_TYPE_INTEGER.Equals(define.type))
		{
			return ((int)define.value);
		}
		throw new Exception("GDDefine : GetInt() : Unsupported conversion, key="+defineKey+" , define_type="+define.type+" , define_value="+(define.value == null ? "null" : define.value.ToString()));
	}
	
	/// <summary>
	/// Widens several types: a float is returned as is, an int is converted, a bool becomes 1 or 0,
	/// and a string is returned if float.TryParse succeeds. Any other case throws.
	/// </summary>
	public static float GetFloat(string defineKey)
	{
		GDDefine define;
		if (instance.GetDefine(defineKey, out define))
		{
			if (define.type.Equals(DEFINE_TYPE_FLOAT))
			{
				return ((float)define.value);
			}
			else if (define.type.Equals(DEFINE_TYPE_INTEGER))
			{
				return Convert.ToSingle((int)define.value);
			}
			else if (define.type.Equals(DEFINE_TYPE_BOOL))
			{
				return (bool)define.value ? 1f : 0f;
			}
			else if (define.type.Equals(DEFINE_TYPE_STRING))
			{
				float result;
				if (float.TryParse(define.value.ToString(), out result))
				{
					return result;
				}
			}
		}
		throw new Exception("GDDefine : GetFloat() : Unsupported conversion, key=" + defineKey + " , define_type=" + define.type + " , define_value=" + (define.value == null ? "null" : define.value.ToString()));
	}
	
	public static string GetString(string defineKey)
	{
		GDDefine define;
		if (instance.GetDefine(defineKey, out define) && DEFINE_TYPE_STRING.Equals(define.type))
		{
			return define.value.ToString();
		}
		throw new Exception("GDDefine : GetString() : Unsupported conversion, key=" + defineKey + " , define_type=" + define.type + " , define_value=" + (define.value == null ? "null" : define.value.ToString()));
	}
	
	/// <summary>
	/// Returns whatever value was stored, without checking its type. Only a missing key throws.
	/// </summary>
	public static object GetRawObject(string defineKey)
	{
		GDDefine define;
		if (instance.GetDefine(defineKey, out define))
		{
			return define.value;
		}
		throw new Exception("GDDefine : GetRawObject() : Unsupported conversion, key=" + defineKey + " , define_type=" + define.type + " , define_value=" + (define.value == null ? "null" : define.value.ToString()));
	}
	
	/// <summary>
	/// Checks the value's runtime type rather than its declared type string.
	/// </summary>
	public static Hashtable GetHashtable(string defineKey)
	{
		GDDefine define;
		if (instance.GetDefine(defineKey, out define) && define.value is Hashtable)
		{
			return define.value as Hashtable;
		}
		throw new Exception("GDDefine : GetHashtable() : Unsupported conversion, key=" + defineKey + " , define_type=" + define.type + " , define_value=" + (define.value == null ? "null" : define.value.ToString()));
	}
	
	public static ArrayList GetArray(string defineKey)
	{
		GDDefine define;
		if (instance.GetDefine(defineKey, out define) && define.value is ArrayList)
		{
			return define.value as ArrayList;
		}
		throw new Exception("GDDefine : GetArray() : Unsupported conversion, key=" + defineKey + " , define_type=" + define.type + " , define_value=" + (define.value == null ? "null" : define.value.ToString()));
	}
	
	/// <summary>
	/// Requires the declared "object" type. The Hashtable is serialized with LitJson and reparsed
	/// into a SimpleJSON node.
	/// </summary>
	public static JSONNode GetJSON(string defineKey)
	{
		GDDefine define;
		if (instance.GetDefine(defineKey, out define) && DEFINE_TYPE_JSON_OBJECT.Equals(define.type))
		{
			// The stored value (the parsed Hashtable) is written back as JSON and reparsed.
			return JSON.Parse(LitJson.JsonMapper.ToJson(define.value));
		}
		throw new Exception("GDDefine : GetJSON() : Unsupported conversion, key=" + defineKey + " , define_type=" + define.type + " , define_value=" + (define.value == null ? "null" : define.value.ToString()));
	}
	
	public static bool GetBool(string defineKey)
	{
		GDDefine define;
		if (instance.GetDefine(defineKey, out define) && DEFINE_TYPE_BOOL.Equals(define.type))
		{
			return ((bool)define.value);
		}
		throw new Exception("GDDefine : GetBool() : Unsupported conversion, key="+defineKey+" , define_type="+define.type+" , define_value="+(define.value == null ? "null" : define.value.ToString()));
	}
	
	/// <summary>
	/// Returns false with a default GDDefine (null type and value) when the key is absent. Every
	/// static getter goes through this lookup.
	/// </summary>
	public bool GetDefine(string defineKey, out GDDefine defineResult)
	{
		object storedDefine;
		if (!this.datas.TryGetValue(defineKey, out storedDefine))
		{
			defineResult = new GDDefine();
			return false;
		}
		defineResult = (GDDefine)storedDefine;
		return true;
	}
	
	public static GDDefines instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GDDefines();
			}
			return _instance;
		}
	}
}
