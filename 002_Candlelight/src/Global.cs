/*
 * Static settings for server roots, derived gateway addresses, the player token and dice tags.
 */
using UnityEngine;

public class Global {
	
	
	public static string urlroot = "game-test.example/";
    public static string urlrootprod = "www.game-prod.example/";
	/// <summary>
	/// Derived roots are computed once at type initialization, so changing urlroot later leaves
	/// them unchanged.
	/// </summary>
	public static string urlrootI18n = urlroot + "i18n/";
	public static string urlaggregats = urlroot + "gateway.php?action=Collection_getAllCartes";
    public static string playerToken = string.Empty;

    public static string[] diceTags = new string[] { "[ROUGE]", "[BLEU]", "[JAUNE]", "[NOIR]" };
}
