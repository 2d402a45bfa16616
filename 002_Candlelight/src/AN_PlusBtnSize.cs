/// <summary>
/// Four size options, numbered from small at 0 to standard at 3.
/// </summary>
public enum AN_PlusBtnSize {
	SIZE_SMALL    = 0,
	SIZE_MEDIUM   = 1,
	SIZE_TALL     = 2,
	SIZE_STANDARD = 3,
}
