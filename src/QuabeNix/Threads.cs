/*
 * Polls a condition every 100 ms until it is true or the timeout passes.
 */
using System;
using System.Threading;

namespace QuabeNix
{
	internal static class Threads
	{
		public static void WaitFor(TimeSpan timeout, Func<bool> condition)
		{
			var end = DateTime.UtcNow + timeout;
			while (!condition() && DateTime.UtcNow < end)
			{
				Thread.Sleep(100);
			}
		}
	}
}
