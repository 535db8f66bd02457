using System.Linq;
using Microsoft.Data.Sqlite;
using QuabeNix.Data.SQLite;

namespace QuabeNix.Data
{
	internal class DatabaseManager
	{
		private const int SchemaVersion = 1;

		private const string Schema = @"
CREATE TABLE Packages(PackageId INTEGER PRIMARY KEY, Name TEXT COLLATE NOCASE, Path TEXT COLLATE NOCASE);
CREATE TABLE Credentials(CredentialsId INTEGER PRIMARY KEY, UserName TEXT COLLATE NOCASE);
CREATE TABLE Deployments(DeploymentId INTEGER PRIMARY KEY, PackageId INTEGER, UserId INTEGER);
CREATE TABLE DeploymentComputers(DeploymentId INTEGER, Name TEXT);
CREATE TABLE Schedules(ScheduleId INTEGER PRIMARY KEY);
CREATE TABLE SchedulePackages(ScheduleId INTEGER, PackageId INTEGER);
CREATE TABLE ScheduleComputers(ScheduleId INTEGER, Name TEXT);
";

		public DatabaseManager(string fileName)
		{
			FileName = fileName;
		}

		public static DatabaseManager Current { get; set; }

		public string FileName { get; }

		public bool IsNotReady => GetVersion() != SchemaVersion;

		public SqliteConnection Connect()
		{
			// Each call opens a new connection, and the caller must dispose it.
			var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FileName }.ToString());
			connection.Open();
			return connection;
		}

		public void UpdateSchema()
		{
			if (GetVersion() < SchemaVersion)
			{
				using (var connection = Connect())
				{
					connection.Execute(Schema + "PRAGMA user_version = " + SchemaVersion);
				}
			}
		}

		private long GetVersion()
		{
			using (var connection = Connect())
			{
				return connection.Query("PRAGMA user_version", reader => reader.GetInt64(0)).Single();
			}
		}
	}
}
