/*
 * Creates a deployment for each package of a stored schedule against the schedule's computers. It
 * does nothing in free mode or when there are no computers, and a missing schedule throws.
 */
using QuabeNix.CommandLine;

namespace QuabeNix.QuaneVik.Commands
{
	internal class StartSchedule : CommandLineCommand
	{
		[Required, Positional(1)] public long ScheduleId { get; set; }

		protected override void Execute()
		{
			if (License.ProductLicense.Current.IsFreeMode)
			{
				return;
			}

			var scheduleId = ScheduleId.AsRowId<ScheduleId>();
			var item = Schedule.Open(scheduleId);
			if (item == null)
			{
				throw new ScheduleNotFoundException(scheduleId);
			}

			var targets = Deployment.GetDeploymentComputers(item);

			if (targets.IsEmpty())
			{
				return;
			}

			foreach (var schedulePackage in item.Packages)
			{
				var deployment = schedulePackage.CreateDeployment(targets);
				// Deployments left with no targets are never saved.
				if (deployment.Targets.IsNotEmpty())
				{
					deployment.Save();
				}
			}
		}
	}
}
