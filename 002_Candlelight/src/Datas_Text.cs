/*
 * Static store for text and define JSON, plus an aggregate key-to-integer map that Connection
 * clears and refills.
 */
using UnityEngine;

using SimpleJSON;
using System.Collections.Generic;

public class Datas_Text : MonoBehaviour {

    public static JSONNode textes, defines;

    public static Dictionary<string, int> aggregatsList = new Dictionary<string,int>();
}
