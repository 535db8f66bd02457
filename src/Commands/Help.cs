/*
 * Prints either the sorted list of command names or the documentation of the one command whose
 * name matches exactly, ignoring case.
 */
using System;
using System.Linq;
using QuabeNix.CommandLine;

namespace QuabeNix.QuaneVik.Commands
{
	[FreeModeCommand]
	internal class Help : CommandLineCommand
	{
		[Positional(1)] public string CommandName { get; set; }

		protected override void Execute()
		{
			var commands = Command.GetAll().ToList();
			if (CommandName.IsEmpty())
			{
				Console.WriteLine("Available commands:\r\n" + commands.Select(item => "\t{0}".FormatWith(item.Name)).OrderBy(item => item.ToUpperInvariant()).JoinLines());
				return;
			}

			var command = commands.FirstOrDefault(item => item.Name.EqualsIgnoreCaseOrdinal(CommandName));
			if (command == null)
			{
				// With no exact match, every name containing the text, ignoring case, goes into
				// the exception as a suggestion, and that list may be empty.
				var names = commands.Where(item => item.Name.ContainsOrdinalIgnoreCase(CommandName)).Select(item => item.Name);
				throw new CommandNotFoundException(CommandName, names);
			}

			Console.WriteLine(command.Documentation);
		}
	}
}
