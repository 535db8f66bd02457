/*
 * Records one deployment of a package to a set of named computers in the SQLite database and
 * describes it for output. A caller builds it with Create, fills Targets and optionally UserId,
 * then calls Save, which assigns Id. ToTransfer reads Id, so calling it before Save reports Id 0.
 */
using System.Collections.Generic;
using System.Linq;
using QuabeNix.Data;
using QuabeNix.Data.SQLite;
using QuabeNix.QuaneVik.Packages;

namespace QuabeNix.QuaneVik
{
	internal class Deployment
	{
		private Package _package;

		public long Id { get; private set; }
		public List<TargetComputer> Targets { get; } = new List<TargetComputer>();
		public long? UserId { get; set; }

		public static Deployment Create(Package package) => new Deployment { _package = package };

		public static List<TargetComputer> GetDeploymentComputers(Schedule schedule) => schedule.Computers.Select(name => new TargetComputer(name)).ToList();

		public void Save()
		{
			using (var connection = DatabaseManager.Current.Connect())
			{
				// The insert and last_insert_rowid run on the same connection, so the id returned
				// is the new row's; Single throws if no id row comes back.
				Id = connection.Query("INSERT INTO Deployments (PackageId, UserId) VALUES (@p0, @p1); SELECT last_insert_rowid()", reader => reader.GetInt64(0), _package.Id.Value, UserId).Single();
				foreach (var target in Targets)
				{
					// One row per entry in Targets, in list order, all under the new deployment
					// id.
					connection.Execute("INSERT INTO DeploymentComputers (DeploymentId, Name) VALUES (@p0, @p1)", Id, target.Name);
				}
			}
		}

		public Transfer ToTransfer() => new TransferMap("Deployment").Append("ID", Id).Append("Package", _package.Path).Append("Targets", Targets.Count);
	}

	internal class TargetComputer
	{
		public TargetComputer(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
