/*
 * Tween channel modes: All is 0, RGB is 1 and Alpha is 2.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Candlelight.ColorTween
{
	public enum Mode
	{
		All = 0,
		RGB = 1,
		Alpha = 2
	}
}
