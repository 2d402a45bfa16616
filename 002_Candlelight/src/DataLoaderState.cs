/// <summary>
/// Loader stages: Unloaded is 0, Loading is 1 and Loaded is 2.
/// </summary>
public enum DataLoaderState
{
	Unloaded,
	Loading,
	Loaded
}
