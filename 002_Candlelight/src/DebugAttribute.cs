/*
 * A Unity PropertyAttribute subclass that carries no data of its own.
 */
using UnityEngine;

public class DebugAttribute : PropertyAttribute
{
	public DebugAttribute()
	{
	}
}
