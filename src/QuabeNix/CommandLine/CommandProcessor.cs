/*
 * Turns an argument array into one command run and an exit code. Execute parses the arguments into
 * positional and named values and finds the command by case-insensitive name among all concrete
 * Command types. In free mode it refuses commands without FreeModeCommand unless OverrideProMode
 * is set. It then binds values to the command's public settable properties and runs it. Any
 * exception becomes exit code 1 and a line on standard error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using QuabeNix.License;

namespace QuabeNix.CommandLine
{
	internal static class CommandProcessor
	{
		public static bool StoreError { get; set; }

		public static bool OverrideProMode { get; set; }

		public static Exception LastError { get; private set; }

		/// <summary>
		/// Runs the command named by item 0 (Help when there are no arguments); 0 on success, 1 when
		/// anything fails, with the message on standard error.
		/// </summary>
		public static int Execute(string[] args)
		{
			try
			{
				// With no arguments the command is Help; otherwise the first positional value
				// names the command.
				var parameters = Parse(args.IsEmpty() ? new[] { "Help" } : args);
				var commands = Command.GetAll().ToList();
				var command = commands.FirstOrDefault(item => item.Name.EqualsIgnoreCaseOrdinal(parameters[0]));
				if (command == null)
				{
					// Suggestions are the command names that contain the typed text, e.g. "sys"
					// suggests SystemInfo.
					throw new CommandNotFoundException(parameters[0], commands.Where(item => item.Name.ContainsOrdinalIgnoreCase(parameters[0])).Select(item => item.Name));
				}
				if (!OverrideProMode && ProductLicense.Current.IsFreeMode && command.GetType().GetCustomAttribute<FreeModeCommandAttribute>() == null)
				{
					throw new InvalidOperationException("{0} is not available in free mode".FormatWith(command.Name));
				}

				// Binding comes after the licence check, so a refused command never has its values
				// checked.
				Bind(command, parameters);
				command.Run();
				return 0;
			}
			catch (Exception ex)
			{
				// LastError holds only the latest failure and is set only when StoreError is on;
				// only the message goes to standard error.
				if (StoreError)
				{
					LastError = ex;
				}
				Console.Error.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Arguments after a "-name" token are values of that name until the next "-name", so only
		/// arguments before the first named one are positional. For example, "Deploy Office
		/// -Targets PC1 PC2" gives positional [Deploy, Office] and Targets = [PC1, PC2]. A repeated
		/// name appends to the same list, and a name with no values keeps an empty list.
		/// </summary>
		private static Parameters Parse(string[] args)
		{
			var parameters = new Parameters();
			List<string> values = null;
			foreach (var arg in args)
			{
				if (arg.StartsWith("-"))
				{
					values = parameters[arg.Substring(1)];
				}
				else if (values != null)
				{
					values.Add(arg);
				}
				else
				{
					parameters[parameters.Count] = arg;
				}
			}
			return parameters;
		}

		/// <summary>
		/// Named values bind to properties of the same name, ignoring case. Positional values then
		/// bind from index 1 to the property whose Positional attribute has that index, because
		/// index 0 is the command name. A value with no matching property throws, and so does a
		/// Required property given neither way.
		/// </summary>
		private static void Bind(Command command, Parameters parameters)
		{
			var properties = command.GetType().GetProperties().Where(item => item.SetMethod?.IsPublic == true).ToList();
			var given = new HashSet<PropertyInfo>();
			foreach (var item in parameters.Named)
			{
				var property = properties.FirstOrDefault(p => p.Name.EqualsIgnoreCaseOrdinal(item.Key))
					?? throw new ArgumentException("Unknown parameter: " + item.Key);
				SetValue(command, property, item.Value);
				given.Add(property);
			}
			for (var index = 1; index < parameters.Count; index++)
			{
				var property = properties.FirstOrDefault(p => p.GetCustomAttribute<PositionalAttribute>()?.Position == index)
					?? throw new ArgumentException("Unexpected value: " + parameters[index]);
				SetValue(command, property, new List<string> { parameters[index] });
				given.Add(property);
			}

			var missing = properties.FirstOrDefault(p => p.IsDefined(typeof(RequiredAttribute)) && !given.Contains(p));
			if (missing != null)
			{
				throw new ArgumentException("Missing required parameter: " + missing.Name);
			}
		}

		/// <summary>
		/// A string[] takes all values. A bool with no values becomes true, so a bare "-Flag" sets
		/// it. Any other type needs exactly one value, converted with the invariant culture, e.g.
		/// "-Count 5" sets an int to 5; a failed conversion throws.
		/// </summary>
		private static void SetValue(Command command, PropertyInfo property, List<string> values)
		{
			object value;
			if (property.PropertyType == typeof(string[]))
			{
				value = values.ToArray();
			}
			else if (property.PropertyType == typeof(bool) && values.IsEmpty())
			{
				value = true;
			}
			else if (values.Count == 1)
			{
				value = Convert.ChangeType(values[0], property.PropertyType, CultureInfo.InvariantCulture);
			}
			else
			{
				throw new ArgumentException("{0} takes one value".FormatWith(property.Name));
			}
			property.SetValue(command, value);
		}
	}
}
