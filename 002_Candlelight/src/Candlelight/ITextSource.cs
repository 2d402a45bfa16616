/*
 * Text provider contract that exposes its output text and raises BecameDirty, passing itself as
 * sender.
 */
using UnityEngine;

namespace Candlelight
{
	public delegate void ITextSourceEventHandler(ITextSource sender);

	public interface ITextSource
	{
		event ITextSourceEventHandler BecameDirty;

		string OutputText { get; }
	}
}
