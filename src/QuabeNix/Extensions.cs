/*
 * Small string, collection and row-id helpers shared by the command-line, data and program code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuabeNix.Data;

namespace QuabeNix
{
	internal static class Extensions
	{
		/// <summary>
		/// Null counts as empty, so IfEmpty replaces both null and "". Only the first item is
		/// requested, not the whole sequence.
		/// </summary>
		public static bool IsEmpty(this IEnumerable items) => items == null || !items.GetEnumerator().MoveNext();

		public static bool IsNotEmpty(this IEnumerable items) => !items.IsEmpty();

		public static string IfEmpty(this string value, string other) => value.IsEmpty() ? other : value;

		public static bool EqualsIgnoreCaseOrdinal(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

		public static bool ContainsOrdinalIgnoreCase(this string value, string part) => value.Contains(part, StringComparison.OrdinalIgnoreCase);

		public static string FormatWith(this string format, params object[] values) => string.Format(format, values);

		public static string JoinLines(this IEnumerable<string> lines) => string.Join(Environment.NewLine, lines);

		/// <summary>
		/// Splits on CRLF or LF and drops empty entries, so "a\r\n\r\nb" gives [a, b].
		/// </summary>
		public static string[] SplitLines(this string text) => text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

		/// <summary>
		/// Only "1", "true" or "yes", in any case, are true; anything else, null included, is
		/// false.
		/// </summary>
		public static bool AsBool(this string value) => new[] { "1", "true", "yes" }.Contains(value, StringComparer.OrdinalIgnoreCase);

		public static string AsString(this object value) => value.ToString();

		public static void AddItems<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				collection.Add(item);
			}
		}

		/// <summary>
		/// Matches are copied to a list first, because removing from a dictionary while enumerating
		/// it throws.
		/// </summary>
		public static void RemoveWhere<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Func<KeyValuePair<TKey, TValue>, bool> predicate)
		{
			foreach (var item in dictionary.Where(predicate).ToList())
			{
				dictionary.Remove(item.Key);
			}
		}

		public static T AsRowId<T>(this long value) where T : RowId, new() => new T { Value = value };
	}
}
