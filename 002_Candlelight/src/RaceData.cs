/*
 * Holds a race's numeric id, read from the "id" field of a JSON object. The string constructor
 * parses the text and then takes the same path.
 */
using SimpleJSON;
using Candlelight;
using UnityEngine;

public class RaceData {
	private int ID;
	
	public RaceData ( string jsonString ) {
		this.Parse(jsonString);
	}
	
	public RaceData ( JSONNode jsonNode ) {
		this.Parse(jsonNode);
	}
	
	public void Parse ( JSONNode jsonNode )
	{
		this.ID = jsonNode["id"].AsInt;
	}
	
	public void Parse ( string jsonString ) {
		this.Parse( JSON.Parse(jsonString) );
	}

	public int GetID () {
		return this.ID;
	}
}
