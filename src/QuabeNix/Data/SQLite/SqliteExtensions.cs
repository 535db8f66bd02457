/*
 * Runs SQL on an open connection with positional parameters: value i binds to @pi, and a null
 * value binds as DBNull so it is stored as SQL NULL. Execute returns the affected row count. Query
 * calls the read function once per row and collects the results in a list, which is empty when no
 * row matches.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace QuabeNix.Data.SQLite
{
	internal static class SqliteExtensions
	{
		public static int Execute(this SqliteConnection connection, string sql, params object[] values)
		{
			using (var command = CreateCommand(connection, sql, values))
			{
				return command.ExecuteNonQuery();
			}
		}

		public static List<T> Query<T>(this SqliteConnection connection, string sql, Func<SqliteDataReader, T> read, params object[] values)
		{
			var result = new List<T>();
			using (var command = CreateCommand(connection, sql, values))
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					result.Add(read(reader));
				}
			}
			return result;
		}

		private static SqliteCommand CreateCommand(SqliteConnection connection, string sql, object[] values)
		{
			var command = connection.CreateCommand();
			command.CommandText = sql;
			for (var index = 0; index < values.Length; index++)
			{
				command.Parameters.AddWithValue("@p" + index, values[index] ?? DBNull.Value);
			}
			return command;
		}
	}
}
