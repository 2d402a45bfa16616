using UnityEngine;

// Add a monobehaviour doing a cleanup on level loaded.
public sealed class MessengerHelper : MonoBehaviour 
{
	void Awake() 
	{
		// Persists across scene loads so the cleanup below runs on every scene change.
		DontDestroyOnLoad( gameObject);
	}
	
	public void OnLevelWasLoaded(int unused) {
		// Clears Messenger state when a new level loads.
		Messenger.Cleanup();
	}
}
