/// <summary>
/// Three push notification services, numbered implicitly 0, 1 and 2 in declaration order.
/// </summary>
public enum AN_PushNotificationService {
	Google,
	OneSignal,
	Parse,
}
