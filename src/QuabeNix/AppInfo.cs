/*
 * Reads the version and folder of the assembly holding AppInfo through reflection on each access.
 */
using System;
using System.IO;

namespace QuabeNix
{
	internal class AppInfo
	{
		public static AppInfo Executing { get; } = new AppInfo();

		public Version Version => typeof(AppInfo).Assembly.GetName().Version;

		public string AssemblyDirectory => Path.GetDirectoryName(typeof(AppInfo).Assembly.Location);
	}
}
