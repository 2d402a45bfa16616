/// <summary>
/// Dialog outcomes count up implicitly from YES at 0 to CLOSED at 5.
/// </summary>
public enum AndroidDialogResult {
	YES = 0,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
