/*
 * Captures an exception's short type name and message and encodes them as Base64 of their UTF-8
 * JSON object with Type and Message.
 */
using System;
using System.Text.Json;

namespace QuabeNix
{
	internal class Error
	{
		public string Type { get; set; }
		public string Message { get; set; }

		public static Error Create(Exception exception) => new Error { Type = exception.GetType().Name, Message = exception.Message };

		public string EncodeAsString() => Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(this));
	}
}
