/*
 * Holds one request record read from either a SmartFoxServer object or a Hashtable. Both
 * Unserialize overloads read the same five keys from a nested object stored under "RequestEntity".
 * The static factories create an instance and fill it. If the nested object is missing, every
 * field stays zero.
 */
using System.Collections;
using Sfs2X.Entities.Data;

public class RequestEntity
{
    private long ID;
    private long ownerPlayerID;
    private int entityID;
    private int amountReceived;
    private int amountExpected;

    public void Unserialize(ISFSObject serialized)
    {
        // nameof yields the literal "RequestEntity", so renaming the class changes the key that is
        // looked up.
        var sfsObject = serialized.GetSFSObject(nameof(RequestEntity));
        if (sfsObject == null)
            return;
        ID = sfsObject.GetLong("id");
        ownerPlayerID = sfsObject.GetLong("owner_player_id");
        entityID = sfsObject.GetInt("entity_id");
        amountReceived = sfsObject.GetInt("amount_received");
        amountExpected = sfsObject.GetInt("amount_expected");
    }

    public void Unserialize(Hashtable serialized)
    {
        // A missing key gives null and an early return. The cast throws if the entry exists but is
        // not a Hashtable.
        var hashtable = (Hashtable)serialized[nameof(RequestEntity)];
        if (hashtable == null)
            return;
        ID = hashtable.GetLong("id");
        ownerPlayerID = hashtable.GetLong("owner_player_id");
        entityID = hashtable.getInt("entity_id");
        amountReceived = hashtable.getInt("amount_received");
        amountExpected = hashtable.getInt("amount_expected");
    }

    public long GetID()
    {
        return ID;
    }

    public long GetOwnerPlayerID()
    {
        return ownerPlayerID;
    }

    public int GetEntityID()
    {
        return entityID;
    }

    public int GetAmountReceived()
    {
        return amountReceived;
    }

    public int GetAmountExpected()
    {
        return amountExpected;
    }

    /// <summary>
    /// Returns an instance even when the payload lacks the nested object, so callers get zeroed
    /// fields rather than null.
    /// </summary>
    public static RequestEntity UnserializeFromSFS(ISFSObject serialized)
    {
        RequestEntity requestEntity = new RequestEntity();
        requestEntity.Unserialize(serialized);
        return requestEntity;
    }

    /// <summary>
    /// Same as UnserializeFromSFS but reads the Hashtable overload.
    /// </summary>
    public static RequestEntity UnserializeFromPHP(Hashtable serialized)
    {
        RequestEntity requestEntity = new RequestEntity();
        requestEntity.Unserialize(serialized);
        return requestEntity;
    }
}
