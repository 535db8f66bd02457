using System.Linq;
using QuabeNix.Data;

namespace QuabeNix.CommandLine
{
	/// <summary>
	/// A key given on the command line: a row id when it is all digits, else a name.
	/// </summary>
	internal class ItemKey<T> where T : RowId, new()
	{
		public ItemKey(string key)
		{
			Name = key;
			if (key.IsNotEmpty() && key.All(char.IsAsciiDigit))
			{
				RowId = long.Parse(key).AsRowId<T>();
			}
		}

		public T RowId { get; }
		public string Name { get; }
	}
}
