/// <summary>
/// Stages run in reverse here, so Loaded is 0 and is the default value, while Unloaded is 2.
/// </summary>
public enum DatasFromServerState {
	Loaded,
	Loading,
	Unloaded
}
