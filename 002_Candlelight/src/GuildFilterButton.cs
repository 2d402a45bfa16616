/*
 * Holds a guild for a filter button and shows its aggregats icon; a null guild keeps the old icon.
 */
using UnityEngine;

public class GuildFilterButton : MonoBehaviour {

	public AsyncImage guildImage;
	private GuildData guild;
	
	public GuildData GetGuild () {
		return guild;
	}
	
	public void SetGuild (GuildData guild) {
		this.guild = guild;

		if(guild != null)
			guildImage.SetImage ("aggregats", guild.GetID () + ".png", 1, "png");
	}
}
