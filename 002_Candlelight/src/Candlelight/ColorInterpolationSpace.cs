/*
 * Color spaces for interpolating between colors: RGB is 0 and HSV is 1.
 */
using UnityEngine;

namespace Candlelight
{
    public enum ColorInterpolationSpace
    {
        RGB = 0,
        HSV = 1,
    }
}
