/*
 * Collects lines, raw or as "key: value", e.g. AddLine("ID", 1) adds "ID: 1", and joins them with
 * newlines.
 */
using System.Collections.Generic;

namespace QuabeNix.CommandLine
{
	internal class LineOutput
	{
		private readonly List<string> _lines = new List<string>();

		public void AddHeader(string text) => _lines.Add(text);

		public void AddLine(string key, object value) => _lines.Add(key + ": " + value);

		public void AddLineValue(object value) => _lines.Add(value.AsString());

		public override string ToString() => _lines.JoinLines();
	}
}
