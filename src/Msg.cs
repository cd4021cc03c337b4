/*
 * Shows a short toast with the message. Any extra objects follow as indented JSON after a
 * semicolon, joined by commas, with reference loops ignored.
 */
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Ubersleep.Droid
{
	public class Msg
	{
		public static void Show(string message, params object[] messages)
		{
			var serialized = messages.Select(m => JsonConvert.SerializeObject(m, Formatting.Indented, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }));
			// For example, Show("x", 1) shows "x; 1".
			string full = $"{message}{(serialized.Count() > 0 ? "; " : "")}{string.Join(", ", serialized)}";
			Toast.MakeText(Android.App.Application.Context, full, ToastLength.Short).Show();
		}
	}
}
