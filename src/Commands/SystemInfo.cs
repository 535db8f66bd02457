/*
 * Reports the database file, install folder, version and license mode, either all as sorted
 * key/value lines or, when Item is given, just the matching value. GetItems filters by Item
 * ignoring case and throws ItemNotFoundException when nothing matches, so both output formats fail
 * the same way.
 */
using QuabeNix.License;
using QuabeNix.CommandLine;
using QuabeNix.Data;
using QuabeNix.Data.SQLite;
using System.Collections.Generic;
using System.Linq;

namespace QuabeNix.QuaneVik.Commands
{
	[FreeModeCommand]
	internal class SystemInfo : FormatCommandLine
	{
		[Positional(1)] public string Item { get; set; }

		protected override void Execute(LineOutput output)
		{
			// With Item set, the filtered dictionary holds exactly one entry, because its keys are
			// unique ignoring case, so the loop prints that bare value and stops.
			foreach (var item in GetItems().OrderBy(item => item.Key.ToUpperInvariant()))
			{
				if (Item.IsEmpty())
				{
					output.AddLine(item.Key, item.Value);
				}
				else
				{
					output.AddLineValue(item.Value);
					break;
				}
			}
		}

		private Dictionary<string, string> GetItems()
		{
			var items = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
			items.Add("Database", DatabaseManager.Current.FileName);
			items.Add("InstallFolder", AppDetails.Default.InstallDir);
			items.Add("Version", AppInfo.Executing.Version.AsString());
			items.Add("LicenseMode", ProductLicense.Current.Mode.AsString());

			if (Item.IsNotEmpty())
			{
				items.RemoveWhere(item => !item.Key.EqualsIgnoreCaseOrdinal(Item));
			}

			if (items.IsEmpty())
			{
				throw new ItemNotFoundException("SystemInfo item not found: {0}".FormatWith(Item));
			}

			return items;
		}

		protected override Transfer GetTransfer()
		{
			var output = new TransferMap("SystemInfo");
			foreach (var item in GetItems())
			{
				output.Add(item.Key, item.Value);
			}
			return output;
		}
	}
}
