/*
 * Mouse states: none, or the left or right button either newly down or held.
 */
namespace Candlelight
{
	public enum MouseState
	{
		None,
		LeftButtonDown,
		LeftButtonHeld,
		RightButtonDown,
		RightButtonHeld
	}
}
