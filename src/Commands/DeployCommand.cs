/*
 * Queues a deployment of one package to named computers, optionally under stored credentials, and
 * reports it either as lines or as a transfer object. Both output paths open the package and save
 * a new deployment record, and FormatCommandLine calls only one of them per run. In integration
 * mode a package of "?" saves nothing. It returns the console executable and an encoded parameter
 * list instead, with the targets written to a temporary file.
 */
using System;
using System.IO;
using System.Linq;
using QuabeNix.Authentication;
using QuabeNix.CommandLine;
using QuabeNix.Data;

namespace QuabeNix.QuaneVik.Commands
{
	[Name("Deploy")]
	internal class DeployCommand : FormatCommandLine
	{
		[Required] public string[] Targets { get; set; }
		public string UserName { get; [UsedImplicitly] set; }
		[Required, Positional(1)] public string Package { get; set; }

		public DeployCommand()
		{
			// An empty default means CreateDeployment and the target file never see a null array.
			Targets = new string[0];
		}

		private Deployment CreateDeployment(Packages.Package package)
		{
			var item = Deployment.Create(package);

			// Names that differ only in case collapse to one target, so "web1" and "WEB1" give a
			// single computer.
			var targets = Targets.ToHashSet(StringComparer.CurrentCultureIgnoreCase);
			item.Targets.AddItems(targets.Select(name => new TargetComputer(name)));

			// With no user name, UserId keeps whatever value Deployment.Create gave it.
			if (UserName.IsNotEmpty())
			{
				var credentials = Credentials.Open(UserName);
				if (credentials == null)
				{
					throw new CredentialsNotFoundException(UserName);
				}
				item.UserId = credentials.Id;
			}

			item.Save();
			return item;
		}

		protected override void Execute(LineOutput output)
		{
			if (Program.IsIntegration && Package == "?")
			{
				output.AddHeader(AppDetails.Default.ConsoleExecutable);
				output.AddHeader(GetIntegrationParameters());
				return;
			}

			var package = PackageCommand.OpenPackage(Package);
			var item = CreateDeployment(package);

			output.AddHeader("Deployment Started");
			output.AddLine("ID", item.Id);
			output.AddLine("Package", package.Path);
			output.AddLine("Targets", item.Targets.Count);
		}

		private string GetIntegrationParameters()
		{
			var parameters = new Parameters();
			parameters[0] = "BeginDeployment";
			if (UserName.IsNotEmpty())
			{
				parameters["UserName"].Add(UserName);
			}

			// The targets are passed as a file path rather than inline, and a new file is written
			// on every call.
			var targetFile = TempPath.Current.GetRootTempFile();
			File.WriteAllLines(targetFile, Targets);
			parameters["TargetFile"].Add(targetFile);

			return parameters.ToString();
		}

		protected override Transfer GetTransfer()
		{
			if (Program.IsIntegration && Package == "?")
			{
				// Format for executable + parameters to run
				return new TransferMap("Deploy")
					.Append("Executable", AppDetails.Default.ConsoleExecutable)
					.Append("Parameters", GetIntegrationParameters());
			}

			var package = PackageCommand.OpenPackage(Package);
			var item = CreateDeployment(package);
			return item.ToTransfer();
		}
	}
}
