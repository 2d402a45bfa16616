/// <summary>
/// Three load stages, implicitly Unloaded 0, Loading 1 and Loaded 2.
/// </summary>
public enum AppState
{
	Unloaded, Loading, Loaded
}
