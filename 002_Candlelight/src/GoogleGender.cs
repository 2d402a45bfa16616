/// <summary>
/// Google gender.
/// </summary>
public enum GoogleGender {
	/// <summary>
	/// Unknown is 0, so an unassigned gender reads Unknown; Male and Female match FB_Gender.
	/// </summary>
	Unknown = 0,
	Male = 1,
	Female =2
}
