/*
 * Two word prioritization rules: Default is 0 and LongestNGram is 1.
 */
using UnityEngine;

namespace Candlelight
{
	public enum WordPrioritization
	{
		Default,

		LongestNGram
	}
}
