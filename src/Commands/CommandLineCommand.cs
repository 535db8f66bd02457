/*
 * Base for commands that need a usable database: constructing any subclass initializes settings,
 * proves the database folder is writable by writing and then deleting a temporary file, and throws
 * when the database still needs an upgrade.
 */
using System;
using System.IO;
using QuabeNix.CommandLine;
using QuabeNix.Data;

namespace QuabeNix.QuaneVik.Commands
{
	internal abstract class CommandLineCommand : Command
	{
		protected CommandLineCommand()
		{
			DocumentationResources = Properties.Resources.ResourceManager;

			DatabaseSettings.Initialize();
			VerifyWriteAccessToDatabaseDirectory();
			if (DatabaseManager.Current.IsNotReady)
			{
				throw new InvalidOperationException("Database needs to be upgraded, run the console");
			}
		}

		private static void VerifyWriteAccessToDatabaseDirectory()
		{
			// The GUID suffix keeps the probe file from colliding with an existing file, and any
			// write or delete failure throws out of the constructor.
			string tempFile = DatabaseManager.Current.FileName + "." + Guid.NewGuid();
			File.WriteAllText(tempFile, DatabaseManager.Current.FileName);
			File.Delete(tempFile);
		}
	}
}
