/*
 * Typed wrapper for a 64-bit row id that prints as the bare number, plus the shared not-found
 * exception.
 */
using System;

namespace QuabeNix.Data
{
	internal class RowId
	{
		public long Value { get; set; }

		public override string ToString() => Value.ToString();
	}

	internal class ItemNotFoundException : Exception
	{
		public ItemNotFoundException(string message)
			: base(message)
		{
		}
	}
}
