/*
 * Describes a result as a named map of key/value items and writes it as XML or JSON. The XML form
 * is an element named after the map with one child per item, e.g. <Deployment><ID>1</ID>…; the
 * JSON form serializes only the items as an object and leaves out the name. Append throws on a
 * repeated key, and ToString casts, so it accepts only a TransferMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;

namespace QuabeNix.Data
{
	internal abstract class Transfer
	{
	}

	internal class TransferMap : Transfer
	{
		public TransferMap(string name)
		{
			Name = name;
		}

		public string Name { get; }

		public Dictionary<string, object> Items { get; } = new Dictionary<string, object>();

		public void Add(string key, object value) => Items.Add(key, value);

		public TransferMap Append(string key, object value)
		{
			Add(key, value);
			return this;
		}
	}

	internal class TransferFormat
	{
		public static readonly TransferFormat Xml = new TransferFormat(map => new XElement(map.Name, map.Items.Select(item => new XElement(item.Key, item.Value))).ToString());

		public static readonly TransferFormat Json = new TransferFormat(map => JsonSerializer.Serialize(map.Items));

		private readonly Func<TransferMap, string> _write;

		private TransferFormat(Func<TransferMap, string> write)
		{
			_write = write;
		}

		public string ToString(Transfer transfer) => _write((TransferMap)transfer);
	}
}
