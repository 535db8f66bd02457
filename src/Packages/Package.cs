/*
 * Loads a package's id, name and path from the Packages table by id, path or name, all through one
 * query helper. Each lookup gives the first matching row, or null when none matches. The Name and
 * Path columns are declared COLLATE NOCASE, so matching on them ignores ASCII case.
 */
using System.Linq;
using QuabeNix.Data;
using QuabeNix.Data.SQLite;

namespace QuabeNix.QuaneVik.Packages
{
	internal class Package
	{
		public PackageId Id { get; private set; }
		public string Name { get; private set; }
		public string Path { get; private set; }

		public static Package Open(PackageId id) => OpenWhere("PackageId", id.Value);

		public static Package OpenByPath(string path) => OpenWhere("Path", path);

		public static Package OpenByName(string name) => OpenWhere("Name", name);

		private static Package OpenWhere(string column, object value)
		{
			using (var connection = DatabaseManager.Current.Connect())
			{
				// Only the column name is joined into the SQL text, and it comes from the three
				// fixed callers above; the value is bound as @p0.
				return connection.Query("SELECT PackageId, Name, Path FROM Packages WHERE " + column + " = @p0", reader => new Package
				{
					Id = reader.GetInt64(0).AsRowId<PackageId>(),
					Name = reader[1] as string,
					Path = reader[2] as string
				}, value).FirstOrDefault();
			}
		}
	}

	internal class PackageId : RowId
	{
	}

	internal class PackageNotFoundException : ItemNotFoundException
	{
		public PackageNotFoundException(object package)
			: base("Package not found: " + package)
		{
		}
	}
}
