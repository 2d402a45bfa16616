/// <summary>
/// Picker modes are numbered 1 to 4, so the default value 0 names no mode.
/// </summary>
public enum IOSDateTimePickerMode {
	Time = 1,
	Date = 2,
	DateAndTime = 3,
	CountdownTimer = 4
}
