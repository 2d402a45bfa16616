/*
 * Four anchor corners, the lower pair first at 0 and 1, then the top pair.
 */
namespace Candlelight
{
	public enum GUIAnchor
	{
		LowerLeft,
		LowerRight,
		TopLeft,
		TopRight
	}
}
