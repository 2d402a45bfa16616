/*
 * Declares three color source options: Source, one LifetimeColor, or several LifetimeColors.
 */
namespace ParticlePlayground
{
	public enum COLORSOURCEC {Source, LifetimeColor, LifetimeColors}
}
