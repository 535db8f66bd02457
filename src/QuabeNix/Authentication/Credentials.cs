/*
 * Looks up a credentials row by user name and keeps only its id, or gives null when no row
 * matches. UserName is COLLATE NOCASE, so "ADMIN" finds "admin".
 */
using System.Linq;
using QuabeNix.Data;
using QuabeNix.Data.SQLite;

namespace QuabeNix.Authentication
{
	internal class Credentials
	{
		public long Id { get; private set; }

		public static Credentials Open(string userName)
		{
			using (var connection = DatabaseManager.Current.Connect())
			{
				return connection.Query("SELECT CredentialsId FROM Credentials WHERE UserName = @p0", reader => new Credentials { Id = reader.GetInt64(0) }, userName).FirstOrDefault();
			}
		}
	}

	internal class CredentialsNotFoundException : ItemNotFoundException
	{
		public CredentialsNotFoundException(string userName)
			: base("Credentials not found: " + userName)
		{
		}
	}
}
