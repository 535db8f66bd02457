/*
 * Adds a selectable output format to a command. Execute resolves the format, then either has the
 * subclass fill a LineOutput for "line", or asks it for a Transfer and serializes that as XML or
 * JSON.
 */
using QuabeNix.CommandLine;
using QuabeNix.Data;
using System;

namespace QuabeNix.QuaneVik.Commands
{
	internal abstract class FormatCommandLine : CommandLineCommand
	{
		protected abstract void Execute(LineOutput output);
		[NotNull] protected abstract Transfer GetTransfer();

		[SortOrder(1)] public string Format { get; set; }

		protected override void Execute()
		{
			// An explicit Format wins, then the QuaneVik_DefaultFormat environment variable, then
			// "line".
			Format = Format
				.IfEmpty(Environment.GetEnvironmentVariable("QuaneVik_DefaultFormat"))
				.IfEmpty("line");

			if (Format.EqualsIgnoreCaseOrdinal("line"))
			{
				var output = new LineOutput();
				Execute(output);
				Console.WriteLine(output);
			}
			else
			{
				// GetTransferFormat is evaluated before GetTransfer. An unknown format therefore
				// throws ArgumentException before the subclass does any work, such as saving a
				// deployment.
				Console.WriteLine(GetTransferFormat(Format).ToString(GetTransfer()));
			}
		}

		private TransferFormat GetTransferFormat(string format)
		{
			if (format.EqualsIgnoreCaseOrdinal("xml"))
			{
				return TransferFormat.Xml;
			}
			if (format.EqualsIgnoreCaseOrdinal("json"))
			{
				return TransferFormat.Json;
			}

			throw new ArgumentException("Unknown format: " + format);
		}
	}
}
