/*
 * Two matching modes: case-sensitive is 0 and case-ignoring is 1.
 */
namespace Candlelight
{
	public enum CaseMatchMode
	{
		CaseSensitive,
		IgnoreCase
	}
}
