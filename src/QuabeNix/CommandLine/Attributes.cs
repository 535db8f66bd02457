/*
 * Attributes the command-line binder reads from command classes and their properties: a command's
 * name, its free-mode availability, and required or positional properties.
 * CommandNotFoundException appends one "; did you mean X?" clause per suggestion, and none when
 * the list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuabeNix.CommandLine
{
	internal class NameAttribute : Attribute
	{
		public NameAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	internal class RequiredAttribute : Attribute
	{
	}

	internal class PositionalAttribute : Attribute
	{
		public PositionalAttribute(int position)
		{
			Position = position;
		}

		public int Position { get; }
	}

	internal class FreeModeCommandAttribute : Attribute
	{
	}

	internal class SortOrderAttribute : Attribute
	{
		public SortOrderAttribute(int order)
		{
		}
	}

	internal class CommandNotFoundException : Exception
	{
		public CommandNotFoundException(string name, IEnumerable<string> suggestions)
			: base("Command not found: " + name + string.Concat(suggestions.Select(item => "; did you mean " + item + "?")))
		{
		}
	}
}
