/*
 * Holds aggregate JSON; assigning datas splits it into its sponsors, classe and race sections. The
 * setter calls Parse through instance, so it throws if no component has run Awake yet.
 */
using UnityEngine;
using SimpleJSON;

public class Datas_Aggregats : MonoBehaviour {
	public static Datas_Aggregats instance;
	public static JSONNode guilds, classes, races;


	public Sprite[] aggregatsImages;

	static JSONNode _datas;
	public static JSONNode datas
	{
		get { return _datas; }
		set
		{
			_datas = value;
			instance.Parse();
		}
	}

	void Awake(){
		instance = this;
	}

	void Parse(){
		guilds = datas["sponsors"];
		classes = datas["classe"];
		races = datas["race"];
	}
}
