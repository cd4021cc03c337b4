/*
 * Appends timestamped lines to a single growing "infos" string in the "report" storage group and
 * echoes them to the console. Errors are wrapped in *Error* markers.
 */
using PerpetualEngine.Storage;
using System;

namespace Ubersleep.Droid
{
    public static class Report
	{
		static SimpleStorage storage = SimpleStorage.EditGroup("report");

		public static void Info(string message)
		{
			message = $"[{DateTime.Now.ToString()}] {message}";
			storage.Put("infos", storage.Get("infos") + message + "\n");
			Console.WriteLine(message);
		}

		public static void Error(string message)
		{
			Info($"*Error* {message} *Error*");
		}
	}
}
