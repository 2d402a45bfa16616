/// <summary>
/// Social player load stages: Unloaded 0, Loading 1 and Loaded 2.
/// </summary>
public enum SocialPlayerState { Unloaded, Loading, Loaded }
