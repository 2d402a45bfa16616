/*
 * Horizontal and vertical text alignment choices, each with three members numbered 0 to 2.
 */
namespace Candlelight
{
	public enum HorizontalTextAligment
	{
		Left,
		Center,
		Right
	}

	public enum VerticalTextAligment
	{
		Top,
		Middle,
		Bottom
	}
}
