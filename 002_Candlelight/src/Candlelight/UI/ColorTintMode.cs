/*
 * Tint blend modes: multiplicative is 0, constant is 1 and additive is 2.
 */
namespace Candlelight.UI
{
	public enum ColorTintMode
	{
		Multiplicative = 0,
		Constant = 1,
		Additive = 2
	}
}
