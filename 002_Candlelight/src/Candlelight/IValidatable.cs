/*
 * Validation contract: a status property, plus a method that returns a status along with a
 * message.
 */
using UnityEngine;

namespace Candlelight
{
	public interface IValidatable
	{
		ValidationStatus ValidationStatus { get; }

		ValidationStatus GetValidationStatus(out string message);
	}
}
