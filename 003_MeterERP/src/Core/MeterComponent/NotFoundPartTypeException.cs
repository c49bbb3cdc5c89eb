/*
 * Exception that carries only a message supplied by the caller, with no extra state.
 */
using System;

namespace MeterERP.Core.MeterComponent
{
	public class NotFoundPartTypeException : Exception
	{
		public NotFoundPartTypeException(string message) : base(message) { }
	}
}
