/*
 * Lets code await a TimeSpan directly, which becomes a Task.Delay of that length.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Ubersleep.Droid
{
	public static class AwaitAnything
	{
		public static TaskAwaiter GetAwaiter(this TimeSpan timeSpan)
		{
			return Task.Delay(timeSpan).GetAwaiter();
		}
	}
}
