/*
 * Creates a new empty temporary file and returns its path.
 */
using System.IO;

namespace QuabeNix
{
	internal class TempPath
	{
		public static TempPath Current { get; } = new TempPath();

		public string GetRootTempFile() => Path.GetTempFileName();
	}
}
