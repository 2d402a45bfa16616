/*
 * Turns text with bracketed tags into HyperText quad tags, looking up each lowercased tag as an
 * aggregat in the Pokedex.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GeneralTagConverter : MonoBehaviour {

	public string GetStringConvertion(string evlanorTextFormat){
		if (evlanorTextFormat == null || evlanorTextFormat.Length <= 0)
			return evlanorTextFormat;
	
		// The split segments alternate between text and tag: "Gain [Xp] now" gives "Gain ", "Xp"
		// and " now", so every odd segment is a tag. Null or empty input is returned as it is.
		string[] split = evlanorTextFormat.Split (new char[]{'[', ']' });
		bool isTag = false;
		string converted = String.Empty;
		foreach (string s in split){
			if(isTag){
				converted += GetTagConvertion (s);
			} else {
				converted += s;
			}
			
			isTag = !isTag;
		}
		return converted;
	}


	public virtual string GetTagConvertion (string evlanorTagFormat){
		return "<quad class=\"" + Pokedex.GetInstance().GetAggregat(evlanorTagFormat.ToLower())+ "\">";
	}
}
