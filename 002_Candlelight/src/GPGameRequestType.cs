/// <summary>
/// Game request kinds: gift is 1 and wish is 2, so the default 0 names none.
/// </summary>
public enum GPGameRequestType {
	TYPE_GIFT   = 1,
	TYPE_WISH   = 2
}
