/*
 * Holds one giver record for a request, with the request's id, the player's id and nickname, and
 * an amount. Both Unserialize overloads read these from a nested object stored under
 * "RequestEntityGiver", one from SmartFoxServer data and one from a Hashtable. The static
 * factories create and fill an instance. The amount is the only value that can be changed after
 * reading.
 */
using System.Collections;
using Sfs2X.Entities.Data;

public class RequestEntityGiver
{
    private long ID;
    private long requestEntityID;
    private long playerID;
    private string playerNickname;
    private int amount;

    public void Unserialize(ISFSObject serialized)
    {
        // nameof yields the literal "RequestEntityGiver", so renaming the class changes the key
        // that is looked up.
        var sfsObject = serialized.GetSFSObject(nameof(RequestEntityGiver));
        if (sfsObject == null)
            return;
        ID = sfsObject.GetLong("id");
        requestEntityID = sfsObject.GetLong("request_entity_id");
        playerID = sfsObject.GetLong("player_id");
        // If the nested object is absent, the nickname stays null while the numeric fields stay
        // zero.
        playerNickname = sfsObject.GetUtfString("player_nickname");
        amount = sfsObject.GetInt("amount");
    }

    public void Unserialize(Hashtable serialized)
    {
        // A missing key gives null and an early return. A non-Hashtable value makes the cast
        // throw.
        var hashtable = (Hashtable)serialized[nameof(RequestEntityGiver)];
        if (hashtable == null)
            return;
        ID = hashtable.GetLong("id");
        requestEntityID = hashtable.GetLong("request_entity_id");
        playerID = hashtable.GetLong("player_id");
        playerNickname = hashtable.getString("player_nickname");
        amount = hashtable.getInt("amount");
    }

    public long GetID()
    {
        return ID;
    }

    public long getRequestEntityID()
    {
        return requestEntityID;
    }

    public long GetPlayerID()
    {
        return playerID;
    }

    public string GetPlayerNickname()
    {
        return playerNickname;
    }

    public int GetAmount()
    {
        return amount;
    }

    /// <summary>
    /// The only setter. The other fields change only through Unserialize.
    /// </summary>
    public void SetAmount(int amount)
    {
        this.amount = amount;
    }

    /// <summary>
    /// Returns a filled instance even when the nested object is absent, so the caller never
    /// receives null from here.
    /// </summary>
    public static RequestEntityGiver UnserializeFromSFS(ISFSObject serialized)
    {
        RequestEntityGiver requestEntityGiver = new RequestEntityGiver();
        requestEntityGiver.Unserialize(serialized);
        return requestEntityGiver;
    }

    public static RequestEntityGiver UnserializeFromPHP(Hashtable serialized)
    {
        RequestEntityGiver requestEntityGiver = new RequestEntityGiver();
        requestEntityGiver.Unserialize(serialized);
        return requestEntityGiver;
    }
}
