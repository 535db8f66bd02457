using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace QuabeNix.CommandLine
{
	internal abstract class Command
	{
		public ResourceManager DocumentationResources { get; protected set; }

		public string Name => GetType().GetCustomAttribute<NameAttribute>()?.Name ?? GetType().Name;

		public string Documentation => DocumentationResources.GetString(Name);

		protected abstract void Execute();

		internal void Run() => Execute();

		/// <summary>
		/// An instance of each concrete command in the assembly; a constructor's exception is not wrapped.
		/// </summary>
		public static IEnumerable<Command> GetAll() => typeof(Command).Assembly.GetTypes()
			.Where(type => type.IsSubclassOf(typeof(Command)) && !type.IsAbstract)
			.Select(type => (Command)type.GetConstructor(Type.EmptyTypes).Invoke(BindingFlags.DoNotWrapExceptions, null, null, null));
	}
}
