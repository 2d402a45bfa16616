/// <summary>
/// Dialog outcomes, numbered from YES at 0 through DECLINED at 4.
/// </summary>
public enum IOSDialogResult {
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4
}
