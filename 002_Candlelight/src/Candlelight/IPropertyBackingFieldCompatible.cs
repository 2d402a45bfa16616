/*
 * Cloneable contract that also reports a hash of its serialized properties.
 */
using UnityEngine;

namespace Candlelight
{
	public interface IPropertyBackingFieldCompatible : System.ICloneable
	{
		int GetSerializedPropertiesHash();
	}
}
