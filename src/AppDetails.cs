/*
 * Gives the folder holding the running assembly and the path of QuaneVikConsole.exe inside it.
 */
using System.IO;

namespace QuabeNix.QuaneVik
{
	internal class AppDetails
	{
		public static AppDetails Default { get; } = new AppDetails();

		public string InstallDir => AppInfo.Executing.AssemblyDirectory;

		public string ConsoleExecutable => Path.Combine(InstallDir, "QuaneVikConsole.exe");
	}
}
