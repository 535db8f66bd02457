/*
 * Integration tests that start the built program with dotnet as a separate process and check its
 * exit code, standard output and standard error. Each test instance gets its own temporary
 * database file through QuaneVik_Database. Edits to _environment affect only later Run calls. Seed
 * runs Help first so the tables exist, then inserts packages, credentials and one schedule with
 * SQL, and finally sets the integration variable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;
using Microsoft.Data.Sqlite;
using Xunit;

namespace QuabeNix.QuaneVik.Tests
{
	/// <summary>
	/// Runs the built program as a user does, each test with a database file of its own.
	/// </summary>
	public class ProgramTests
	{
		/// <summary>
		/// The two empty variables override any values the child would otherwise inherit from the
		/// test runner's environment.
		/// </summary>
		private readonly Dictionary<string, string> _environment = new Dictionary<string, string> { ["QuaneVik_Database"] = Path.GetTempFileName(), ["QuaneVikIsIntegration"] = "", ["QuaneVik_DefaultFormat"] = "" };

		private (int Code, string[] Output, string Error) Run(string commandLine, string input = "")
		{
			// The command line is appended unquoted after the dll path, so it is split into
			// arguments at spaces.
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "QuaneVik.dll") + " " + commandLine) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
			foreach (var item in _environment)
			{
				start.Environment[item.Key] = item.Value;
			}
			using (var process = Process.Start(start))
			{
				// Standard input is written and closed before any reading, so a program that reads
				// its arguments from standard input reaches the end of its input.
				process.StandardInput.Write(input);
				process.StandardInput.Close();
				// Standard error is read asynchronously while standard output is read to the end,
				// so a full buffer on either pipe cannot stall the child.
				var error = process.StandardError.ReadToEndAsync();
				// Empty entries are dropped, so blank output lines are not counted.
				var output = process.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
				process.WaitForExit();
				return (process.ExitCode, output, error.Result);
			}
		}

		/// <summary>
		/// Returns the first column of the first row, or null when there is none; SQLite integers
		/// come back as long, hence 0L and 2L in the assertions.
		/// </summary>
		private object Sql(string sql, params object[] values)
		{
			using (var connection = new SqliteConnection("Data Source=" + _environment["QuaneVik_Database"]))
			{
				connection.Open();
				var command = connection.CreateCommand();
				command.CommandText = sql;
				for (var index = 0; index < values.Length; index++)
				{
					command.Parameters.AddWithValue("@p" + index, values[index]);
				}
				return command.ExecuteScalar();
			}
		}

		private void Seed(bool integration)
		{
			Run("Help");
			// Package 7 is Office and 8 is Visio, credentials 3 is admin, and schedule 1 holds
			// both packages and computers A and B.
			Sql("INSERT INTO Packages VALUES (7, @p0, @p1), (8, @p2, @p3); INSERT INTO Credentials VALUES (3, @p4); INSERT INTO Schedules VALUES (1); INSERT INTO SchedulePackages VALUES (1, 7), (1, 8); INSERT INTO ScheduleComputers VALUES (1, @p5), (1, @p6)",
				"Office", @"\\srv\Office.msi", "Visio", @"\\srv\Visio.msi", "admin", "A", "B");
			// The variable is set after the inserts, so the seeding Help run sees it empty.
			_environment["QuaneVikIsIntegration"] = integration ? "1" : "0";
		}

		[Fact]
		public void Help_ListsCommandsAndDocumentsOne()
		{
			var help = Run("").Output;
			// Help is expected to print a heading line and then the command names in alphabetical
			// order, possibly indented.
			Assert.Equal(new[] { "Deploy", "Help", "OptimizeDatabase", "StartSchedule", "SystemInfo" }, help.Skip(1).Select(line => line.Trim()));
			Assert.Equal(help, Run("Help").Output);
			Assert.StartsWith("Deploy <Package> -Targets", Run("Help deploy").Output[0]);
			// Help given a name that matches no command exits with 1, and its error mentions the
			// close match SystemInfo.
			Assert.Equal((1, true), (Run("Help sys").Code, Run("Help sys").Error.Contains("SystemInfo")));
		}

		[Fact]
		public void SystemInfo_PrintsItemsInEachFormat()
		{
			var lines = Run("SystemInfo").Output;
			// Install folder and version differ between machines, so only their keys are compared;
			// the other two lines must match exactly, in this order.
			Assert.Equal(new[] { "Database: " + _environment["QuaneVik_Database"], "InstallFolder", "LicenseMode: Free", "Version" }, lines.Select(line => line.StartsWith("Install") || line.StartsWith("Version") ? line.Split(':')[0] : line));
			Assert.Equal(lines[3], "Version: " + Run("SystemInfo version").Output.Single());
			// The XML form may span several lines, so they are joined before parsing; four items
			// give four child elements.
			Assert.Equal(4, XElement.Parse(string.Join("", Run("SystemInfo -Format xml").Output)).Elements().Count());
			// A default format from the environment applies when no -Format is given.
			_environment["QuaneVik_DefaultFormat"] = "json";
			Assert.Equal("Free", JsonDocument.Parse(Run("SystemInfo").Output.Single()).RootElement.GetProperty("LicenseMode").GetString());
		}

		[Fact]
		public void OptimizeDatabase_VacuumsAndKeepsRows()
		{
			Seed(false);
			// Creating and dropping a 100000-byte table leaves free pages in the file, which the
			// optimize run must reclaim for freelist_count to reach 0.
			Sql("CREATE TABLE Filler (Data BLOB); INSERT INTO Filler VALUES (zeroblob(100000)); DROP TABLE Filler");
			Assert.Equal("Optimize complete", Run("OptimizeDatabase").Output.Last());
			Assert.Equal((0L, 2L), (Sql("PRAGMA freelist_count"), Sql("SELECT COUNT(*) FROM Packages")));
		}

		[Fact]
		public void Database_ErrorsStopTheProgram()
		{
			Seed(false);
			// A user_version above the program's schema version makes the program refuse even
			// Help.
			Sql("PRAGMA user_version = 2");
			Assert.Equal((1, "Database needs to be upgraded, run the console"), (Run("Help").Code, Run("Help").Error.Trim()));
			// A folder cannot be made under the dll file, so the program is expected to exit with
			// 255 and print an error.
			_environment["QuaneVik_Database"] = Path.Combine(AppContext.BaseDirectory, "QuaneVik.dll", "sub", "Database.db");
			Assert.Equal((255, true), (Run("Help").Code, Run("Help").Error.Length > 0));
		}

		[Fact]
		public void Deploy_SavesDeploymentOfPackageToTargets()
		{
			Seed(true);
			// PC1 and pc1 are expected to count once, so two targets are saved for package 7.
			Assert.Equal(new[] { "Deployment Started", "ID: 1", @"Package: \\srv\Office.msi", "Targets: 2" }, Run("Deploy Office -Targets PC1 pc1 PC2").Output);
			Assert.Equal((7L, 2L), (Sql("SELECT PackageId FROM Deployments"), Sql("SELECT COUNT(*) FROM DeploymentComputers WHERE DeploymentId = 1")));
		}

		[Fact]
		public void Deploy_FindsPackageByIdOrPathAndStoresUser()
		{
			Seed(true);
			// An all-digit key finds the package by id, and -UserName finds credentials regardless
			// of case, so admin's id 3 is stored as UserId.
			var json = JsonDocument.Parse(Run("Deploy 8 -Targets PC1 -UserName ADMIN -Format json").Output.Single()).RootElement;
			Assert.Equal((1, @"\\srv\Visio.msi", 1), (json.GetProperty("ID").GetInt32(), json.GetProperty("Package").GetString(), json.GetProperty("Targets").GetInt32()));
			Assert.Equal(3L, Sql("SELECT UserId FROM Deployments"));
			// The path matches regardless of case, this is the second deployment so its ID is 2,
			// and the second line of the XML output holds the ID element.
			Assert.Equal("<ID>2</ID>", Run(@"Deploy \\srv\office.msi -Targets PC1 -Format xml").Output[1].Trim());
		}

		/// <summary>
		/// Each bad command line must exit with 1, name the problem on standard error and leave
		/// Deployments empty; where integration is false, the free-mode check applies.
		/// </summary>
		[Theory]
		[InlineData(false, "Deploy Office -Targets PC1", "Deploy is not available in free mode")]
		[InlineData(true, "Deploy Office -Targets PC1 -UserName nobody", "Credentials not found: nobody")]
		[InlineData(true, "Deploy Nothing -Targets PC1", "Package not found: Nothing")]
		[InlineData(true, "Deploy 99 -Targets PC1", "Package not found: 99")]
		[InlineData(true, "Deploy Office", "Targets")]
		[InlineData(false, "SystemInfo Bogus", "SystemInfo item not found: Bogus")]
		[InlineData(false, "SystemInfo -Format yaml", "Unknown format: yaml")]
		[InlineData(false, "SystemInfo -Colour red", "Colour")]
		public void Commands_RefuseBadInputAndSaveNothing(bool integration, string commandLine, string message)
		{
			Seed(integration);
			var result = Run(commandLine);
			Assert.Equal((1, true, 0L), (result.Code, result.Error.Contains(message), Sql("SELECT COUNT(*) FROM Deployments")));
		}

		[Fact]
		public void Deploy_QuestionMarkGivesConsoleCommandInIntegration()
		{
			Seed(true);
			// "?" as the package makes the program print the console path and then a
			// BeginDeployment line naming a file that lists the targets one per line, instead of
			// deploying.
			var output = Run("Deploy ? -Targets a b -UserName admin").Output;
			Assert.Equal(Path.Combine(AppContext.BaseDirectory, "QuaneVikConsole.exe"), output[0]);
			Assert.StartsWith("BeginDeployment -UserName admin -TargetFile ", output[1]);
			Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(output[1].Split(' ').Last()));
		}

		[Fact]
		public void Integration_ReadsArgumentsFromStandardInputAndEncodesErrors()
		{
			Seed(true);
			// With no arguments in integration mode, the arguments are read one per line from
			// standard input.
			Assert.Equal("Deployment Started", Run("", "Deploy\nOffice\n-Targets\nPC1\n").Output[0]);
			var result = Run("", "Deploy\nNothing\n-Targets\nPC1\n");
			// The last line of standard error is a Base64 JSON Error that carries the exception's
			// type and message.
			var error = JsonDocument.Parse(Convert.FromBase64String(result.Error.Trim().Split('\n').Last())).RootElement;
			Assert.Equal((1, "PackageNotFoundException", "Package not found: Nothing"), (result.Code, error.GetProperty("Type").GetString(), error.GetProperty("Message").GetString()));
		}

		[Fact]
		public void StartSchedule_StopsAtTheLicenceCheck()
		{
			Seed(false);
			// Outside integration the licence check stops StartSchedule; in integration it passes
			// the check and exits 0 without creating deployments.
			Assert.Contains("StartSchedule is not available in free mode", Run("StartSchedule 1").Error);
			_environment["QuaneVikIsIntegration"] = "1";
			Assert.Equal((0, 0L), (Run("StartSchedule 1").Code, Sql("SELECT COUNT(*) FROM Deployments")));
			// Without an id the error names ScheduleId, and a non-numeric id also fails.
			Assert.Contains("ScheduleId", Run("StartSchedule").Error);
			Assert.Equal(1, Run("StartSchedule x").Code);
		}
	}
}
