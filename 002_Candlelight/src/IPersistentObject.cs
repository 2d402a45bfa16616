/// <summary>
/// Persistence contract: an integer ID, plus whether the object is persistent.
/// </summary>
public interface IPersistentObject
{
	int GetID();

	bool IsPersistant();
}
