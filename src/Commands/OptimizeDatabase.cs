/*
 * Compacts the SQLite database with VACUUM while other users are shut out. It waits up to five
 * seconds for a running console process and warns if it stays open. It stops the service if it is
 * running, vacuums, and then starts the service again. Optional settings pause for Enter and
 * relaunch the console.
 */
using System;
using System.Diagnostics;
using System.Linq;
using QuabeNix.CommandLine;
using QuabeNix.Data;
using QuabeNix.Data.SQLite;

namespace QuabeNix.QuaneVik.Commands
{
	[FreeModeCommand]
	internal class OptimizeDatabase : CommandLineCommand
	{
		[UsedImplicitly] public bool Wait { get; set; }

		protected override void Execute()
		{
			Console.WriteLine("Optimizing database to reclaim space and improve performance");

			var consoleProcess = Process
				.GetProcessesByName("QuaneVikConsole")
				.FirstOrDefault();

			if (consoleProcess != null)
			{
				// Only the first process with that name is watched, and a console left open may
				// hit database timeouts during the vacuum.
				Threads.WaitFor(TimeSpan.FromSeconds(5), () => consoleProcess.HasExited);

				if (!consoleProcess.HasExited)
				{
					Console.WriteLine("ZALVOTO Deploy Console not closed\r\nOptimize will continue but may cause database timeout errors in the running console");
				}
			}

			if (ServerService.Current.IsRunning)
			{
				Console.WriteLine("Stopping ZALVOTO Deploy Service...");
				ServerService.Current.Stop();
				ServerService.Current.Wait();
			}

			Console.WriteLine("Optimizing Database...");
			using (var connection = DatabaseManager.Current.Connect())
			{
				connection.Execute("vacuum");
			}

			// This checks IsInstalled, not whether the service was running before, so an installed
			// service that was stopped is started here too.
			if (ServerService.Current.IsInstalled)
			{
				Console.WriteLine("Starting ZALVOTO Deploy Service...");
				ServerService.Current.Start();
				ServerService.Current.Wait();
			}

			Console.WriteLine("Optimize complete");
			if (Wait)
			{
				Console.WriteLine("Press enter to close");
				Console.ReadLine();
			}

			if (Environment.GetEnvironmentVariable("OptimizeDatabase_RestartConsole").AsBool())
			{
				// Restart console
				Process.Start(AppDetails.Default.ConsoleExecutable);
			}
		}
	}
}
