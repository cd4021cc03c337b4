using System;
using System.IO;
using Android;
using Android.Preferences;
using Ubersleep.Droid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ubersleep.Tests
{
	/// <summary>The app started on the stand-in device with a data folder of its own.</summary>
	sealed class Phone : IDisposable
	{
		public readonly string Folder;
		public Host Host;

		public Phone(string folder = null, bool minutesAsSeconds = false)
		{
			We.Have.MinutesAsSeconds = minutesAsSeconds;
			Folder = folder ?? Path.Combine(Path.GetTempPath(), "ubersleep-test-" + Guid.NewGuid());
			Host = Host.Start(typeof(UbersleepApp), Folder);
		}

		public string Screen => Host.Screen();

		public string Click(params string[] names)
		{
			foreach (var name in names)
				Assert.Null(Host.Click(name));
			return Host.Screen();
		}

		public void Set(string key, string value) => Host.Run(() =>
			PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).Edit().PutString(key, value).Commit());

		/// <summary>A nap of the keypad's digits (seconds when minutes are seconds), waited out until the alarm rings.</summary>
		public string Ring(string digit = "1")
		{
			Click("button_" + digit, "btn_start");
			Host.Wait(int.Parse(digit) + 0.5);
			return Screen;
		}

		public void Stop()
		{
			if (UbersleepApp.State != UbersleepApp.AppState.Startup)
				Host.Run(() => UbersleepApp.State = UbersleepApp.AppState.Startup);
			Host.Stop();
			Assert.Empty(Host.Errors);
		}

		public void Dispose()
		{
			Stop();
			We.Have.MinutesAsSeconds = false;
			Directory.Delete(Folder, true);
		}
	}
}
