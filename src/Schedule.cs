/*
 * Loads a schedule from the database: its packages and the names of its target computers. It gives
 * null when no Schedules row has the id. Each package becomes a SchedulePackage, which turns into
 * an unsaved Deployment for given targets. Deployment.GetDeploymentComputers turns Computers into
 * those targets.
 */
using System.Collections.Generic;
using QuabeNix.Data;
using QuabeNix.Data.SQLite;
using QuabeNix.QuaneVik.Packages;

namespace QuabeNix.QuaneVik
{
	internal class Schedule
	{
		public List<SchedulePackage> Packages { get; private set; }
		public List<string> Computers { get; private set; }

		public static Schedule Open(ScheduleId id)
		{
			using (var connection = DatabaseManager.Current.Connect())
			{
				if (connection.Query("SELECT ScheduleId FROM Schedules WHERE ScheduleId = @p0", reader => reader.GetInt64(0), id.Value).Count == 0)
				{
					return null;
				}
				return new Schedule
				{
					Packages = connection.Query("SELECT PackageId FROM SchedulePackages WHERE ScheduleId = @p0", reader => new SchedulePackage(Package.Open(reader.GetInt64(0).AsRowId<PackageId>())), id.Value),
					Computers = connection.Query("SELECT Name FROM ScheduleComputers WHERE ScheduleId = @p0", reader => reader.GetString(0), id.Value)
				};
			}
		}
	}

	internal class SchedulePackage
	{
		private readonly Package _package;

		public SchedulePackage(Package package)
		{
			_package = package;
		}

		/// <summary>
		/// The deployment is not saved here; the caller sets UserId if needed and calls Save.
		/// </summary>
		public Deployment CreateDeployment(IEnumerable<TargetComputer> targets)
		{
			var deployment = Deployment.Create(_package);
			deployment.Targets.AddItems(targets);
			return deployment;
		}
	}

	internal class ScheduleId : RowId
	{
	}

	internal class ScheduleNotFoundException : ItemNotFoundException
	{
		public ScheduleNotFoundException(ScheduleId id)
			: base("Schedule not found: " + id)
		{
		}
	}
}
