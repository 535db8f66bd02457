/*
 * Holds parsed command-line values: a list of positional values, and named value lists keyed
 * case-insensitively, so -targets and -Targets share one list. Reading a name creates its empty
 * list, which is how a bare "-Flag" gets recorded. Setting a position past the end pads with
 * nulls, and reading past the end gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuabeNix.CommandLine
{
	internal class Parameters
	{
		private readonly List<string> _positional = new List<string>();

		public Dictionary<string, List<string>> Named { get; } = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		public int Count => _positional.Count;

		public string this[int index]
		{
			get => index < Count ? _positional[index] : null;
			set
			{
				while (Count <= index)
				{
					_positional.Add(null);
				}
				_positional[index] = value;
			}
		}

		public List<string> this[string name]
		{
			get
			{
				if (!Named.TryGetValue(name, out var values))
				{
					Named.Add(name, values = new List<string>());
				}
				return values;
			}
		}

		public override string ToString() => string.Join(" ", _positional
			.Concat(Named.SelectMany(item => new[] { "-" + item.Key }.Concat(item.Value)))
			.Select(value => value.Contains(' ') ? "\"" + value + "\"" : value));
	}
}
