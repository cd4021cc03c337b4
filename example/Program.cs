// The start: switches the stand-in device on with the app on a data folder, prints the screen, then
// reads commands, one a line, and prints the screen after each (see README.md).
using System;
using System.Globalization;
using Android;
using Ubersleep.Droid;

var host = Host.Start(typeof(UbersleepApp), args.Length > 0 ? args[0] : "ubersleep-data");
Console.WriteLine(host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
	// Splitting into at most three parts keeps the rest of the line whole in the third part: "pref
	// snooze_duration 5 min" gives pref, snooze_duration and "5 min". A blank line is skipped.
	var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0)
		continue;
	string argument = words.Length > 1 ? words[1] : null, error = null;
	switch (words[0])
	{
		case "click" when argument != null:
			error = host.Click(argument);
			break;
		case "touch" when argument == "down" || argument == "up":
			host.Touch(argument == "down");
			break;
		case "swipe":
		case "tap":
			host.Gesture(words[0] == "swipe");
			break;
		// The accelerometer reading comes as three invariant-culture numbers: x is the second
		// word, and y and z share the third, as in "sensor 0 9.8 0". Any other shape falls through
		// to default.
		case "sensor" when words.Length == 3 && words[2].Split(' ') is var yz && yz.Length == 2
			&& float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
			&& float.TryParse(yz[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var y)
			&& float.TryParse(yz[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var z):
			host.Sensor(x, y, z);
			break;
		case "pref" when argument != null:
			error = host.Pref(argument, words.Length > 2 ? words[2] : "");
			break;
		case "back":
			host.Back();
			break;
		case "wait" when double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
			host.Wait(seconds);
			break;
		case "screen":
			break;
		default:
			error = "unknown command: " + line.Trim();
			break;
	}
	// A command that reports an error prints only that error. Every other command, screen
	// included, prints the screen again.
	Console.WriteLine(error ?? host.Screen());
}
host.Stop();
