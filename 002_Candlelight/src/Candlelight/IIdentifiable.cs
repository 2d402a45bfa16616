/*
 * Generic contract that exposes a read-only identifier of any chosen type T.
 */
using UnityEngine;

namespace Candlelight
{
	public interface IIdentifiable<T>
	{
		T Identifier { get; }
	}
}
