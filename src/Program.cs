/*
 * Entry point. It initializes and upgrades the database schema, returns -1 with the message on
 * failure, and then hands the arguments to the command processor. Integration mode is read once
 * from an environment variable. It makes the processor store errors, overrides pro mode, and lets
 * the arguments arrive one per line on standard input.
 */
using System;
using System.Linq;
using System.Text;
using QuabeNix.CommandLine;
using QuabeNix.Data;

namespace QuabeNix.QuaneVik
{
	[UsedImplicitly]
	internal class Program
	{
		private static readonly bool _isIntegration = Environment.GetEnvironmentVariable("QuaneVikIsIntegration").AsBool();

		public static bool IsIntegration => _isIntegration;

		private static int Main(string[] args)
		{
			try
			{
				DatabaseSettings.Initialize();
				DatabaseManager.Current.UpdateSchema();
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				return -1;
			}

			if (IsIntegration)
			{
				CommandProcessor.StoreError = true;
				CommandProcessor.OverrideProMode = true;
				if (args.IsEmpty())
				{
					Console.InputEncoding = Encoding.UTF8;
					args = Console.In.ReadToEnd().SplitLines().ToArray();
				}
			}

			var result = CommandProcessor.Execute(args);
			if (result != 0 && IsIntegration)
			{
				// On failure in integration mode, the stored last error is encoded and written to
				// standard error for the calling process.
				Console.Error.WriteLine(QuabeNix.Error.Create(CommandProcessor.LastError).EncodeAsString());
			}

			return result;
		}
	}
}
