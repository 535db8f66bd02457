/*
 * Resolves a package key. A key that yields a row id must match that id; otherwise its name is
 * tried as a path and then as a package name, and any failure throws PackageNotFoundException.
 */
using QuabeNix.CommandLine;
using QuabeNix.QuaneVik.Packages;

namespace QuabeNix.QuaneVik.Commands
{
	internal static class PackageCommand
	{
		[NotNull]
		internal static Package OpenPackage(string nameKey)
		{
			var itemKey = new ItemKey<PackageId>(nameKey);
			if (itemKey.RowId != null)
			{
				var result = Package.Open(itemKey.RowId);
				if (result == null)
				{
					throw new PackageNotFoundException(itemKey.RowId);
				}
				return result;
			}

			var item = Package.OpenByPath(itemKey.Name) ?? Package.OpenByName(itemKey.Name);
			if (item == null)
			{
				throw new PackageNotFoundException(itemKey.Name);
			}
			return item;

		}
	}
}
