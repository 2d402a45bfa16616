/*
 * A ScriptableObject asset storing eleven serialized colors for shared use.
 */
using UnityEngine;

public class Palette : ScriptableObject
{
	public Color Green;
	public Color Emerald;
	public Color Orange;
	public Color Red;
	public Color Purple;
	public Color Brown;
	public Color Pale;
	public Color Yellow;
	public Color Coldgrey;
	public Color Blue;
	public Color Grey;
}
