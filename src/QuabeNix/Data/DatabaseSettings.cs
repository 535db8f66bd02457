using System;
using System.IO;

namespace QuabeNix.Data
{
	internal static class DatabaseSettings
	{
		/// <summary>
		/// Uses the file named by QuaneVik_Database, else Database.db in the common application data
		/// folder; makes its folder.
		/// </summary>
		public static void Initialize()
		{
			var fileName = Environment.GetEnvironmentVariable("QuaneVik_Database")
				.IfEmpty(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "QuabeNix", "QuaneVik", "Database.db"));
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
			DatabaseManager.Current = new DatabaseManager(fileName);
		}
	}
}
