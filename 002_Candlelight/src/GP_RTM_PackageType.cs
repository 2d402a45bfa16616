/// <summary>
/// Package delivery modes: RELIABLE is 0 and UNRELIABLE is 1.
/// </summary>
public enum GP_RTM_PackageType {
	RELIABLE = 0,
	UNRELIABLE = 1
}
