/// <summary>
/// Purchase states: purchased 0, failed 1, deferred 2 and restored 3.
/// </summary>
public enum InAppPurchaseState
{
	Purchased = 0,
	Failed = 1,
	Deferred = 2,
	Restored = 3,
}
