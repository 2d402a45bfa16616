// A fragment request with its givers (MessageRequestEntityBar, ...SummaryBar).
using System.Collections;
using System.Collections.Generic;

public class MessageRequestEntityProxy : MessageProxy {

	private RequestEntity requestEntity;
	private List<RequestEntityGiver> givers = new List<RequestEntityGiver>();

	public RequestEntity GetRequestEntity() { return requestEntity; }
	/// <summary>
	/// ToArray returns a new array, so a caller changing it leaves the list as it was.
	/// </summary>
	public RequestEntityGiver[] GetGivers() { return givers.ToArray(); }

	/// <summary>
	/// Sums every record of that player, and is 0 when there is none. Unserialize can load several
	/// records per player, and they all count.
	/// </summary>
	public int HowMuchPlayerGave(long playerID) {
		int amount = 0;
		foreach (RequestEntityGiver giver in givers)
			if (giver.GetPlayerID() == playerID) amount += giver.GetAmount();
		return amount;
	}

	// A gift arrived: the request's new totals and the giver's record, which replaces that player's previous one.
	public void UpdateRequestEntity(RequestEntity newRequestEntity, RequestEntityGiver giver) {
		requestEntity = newRequestEntity;
		// A null giver updates only the request's totals.
		if (giver == null) return;
		// Removing before adding keeps one record per player: a player recorded at 2 who now sends
		// a record of 5 ends at HowMuchPlayerGave 5, not 7.
		givers.RemoveAll(g => g.GetPlayerID() == giver.GetPlayerID());
		givers.Add(giver);
	}

	protected override Message NewMessage() { return new MessageRequestEntity(); }

	public override void Unserialize(Hashtable serialized) {
		base.Unserialize(serialized);
		Hashtable inner = serialized["MessageRequestEntityProxy"] as Hashtable;
		if (inner == null) return;
		// If request_entity is not a table, the previous requestEntity stays.
		if (inner["request_entity"] is Hashtable) requestEntity = RequestEntity.UnserializeFromPHP(inner["request_entity"] as Hashtable);
		// Cleared, so a repeated Unserialize replaces the givers rather than adding to them.
		givers.Clear();
		ArrayList giversObject = inner["givers"] as ArrayList;
		if (giversObject != null)
			foreach (object giver in giversObject)
				givers.Add(RequestEntityGiver.UnserializeFromPHP(giver as Hashtable));
	}
}
