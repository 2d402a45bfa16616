/*
 * Severity levels rising from None, the default, through Okay, Info and Warning to Error.
 */
namespace Candlelight
{
	public enum ValidationStatus
	{
		None,
		Okay,
		Info,
		Warning,
		Error
	}
}
