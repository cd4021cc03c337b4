/*
 * Runs whole naps through the app on Phone and checks the app state, nap history, alarm line,
 * ringer and bluetooth status and notifications in the screen text. Restarts on the same data
 * folder must pick up the saved state, and one test swaps the process time zone for a temporary
 * file so a nap crosses a clock change.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Bluetooth;
using Android.Media;
using Android.Preferences;
using PerpetualEngine.Storage;
using Ubersleep.Droid;
using Xunit;

namespace Ubersleep.Tests
{
	public class NapTests
	{
		[Fact]
		public void StartNap_CountsDownWithAlarmSetAndPhoneSilenced()
		{
			using var phone = new Phone();
			// With 00:00 typed, Start does nothing and no nap is recorded.
			phone.Click("btn_start");
			Assert.Equal(UbersleepApp.AppState.Startup, UbersleepApp.State);
			Assert.Empty(History.Naps);

			var screen = phone.Click("button_2", "button_0", "btn_start");
			var end = DateTime.Now.AddMinutes(20);
			Assert.Equal(UbersleepApp.AppState.Countdown, UbersleepApp.State);
			Assert.Contains("countdown_element_minutes: 20 M\n", screen);
			Assert.Contains("Cancel\n", screen);
			Assert.Contains("Rise\n", screen);
			Assert.DoesNotContain("numpadLayout", screen);
			Assert.Contains($"-- alarm at {end:HH:mm}", screen);
			Assert.Contains("ringer Silent | bluetooth off", screen);
			Assert.Contains("-- notification 666: Alarm is set\n", screen);
			Assert.Equal(TimeSpan.FromMinutes(20), Assert.Single(History.Naps).Duration);

			// After 1.5 seconds the minutes show 19, and clicking the toggle during a countdown
			// leaves the mode at Duration.
			phone.Host.Wait(1.5);
			Assert.Contains("countdown_element_minutes: 19 M\n", phone.Click("mode_toggle"));
			Assert.Equal(UbersleepApp.AppMode.Duration, UbersleepApp.Mode);
		}

		[Fact]
		public void RiseKeepsTheElapsedNap_CancelErasesIt_BothRestoreThePhone()
		{
			using var phone = new Phone();
			phone.Click("button_2", "button_0", "btn_start");
			phone.Host.Wait(2);
			// During a countdown this button is Rise: the nap stays in history with its elapsed
			// length, about two seconds, and the phone is restored.
			var screen = phone.Click("btn_start");
			Assert.Contains("numpadLayout", screen);
			Assert.Contains("ringer Normal | bluetooth on\n", screen);
			Assert.DoesNotContain("notification", screen);
			Assert.InRange(Assert.Single(History.Naps).Duration.TotalSeconds, 1, 4);

			phone.Click("btn_start");
			Assert.Equal(2, History.Naps.Count());
			screen = phone.Click("btn_cancel");
			Assert.Contains("numpadLayout", screen);
			Assert.Contains("ringer Normal | bluetooth on\n", screen);
			Assert.Single(History.Naps);
		}

		[Fact]
		public void ClockModeNap_RoundsPartMinuteUpAndWrapsToTomorrow()
		{
			using var phone = new Phone();
			var wakeup = DateTime.Now.AddMinutes(-50);
			phone.Click("mode_toggle", "btn_cancel");
			// Types the clock time of 50 minutes ago, which can only mean tomorrow: at 10:30:20 it
			// is 09:40, 23:09:40 ahead, rounded up to 1390 minutes, which is 24 * 60 - 50.
			phone.Click(wakeup.ToString("HHmm").Select(d => "button_" + d).ToArray());
			phone.Click("btn_start");
			Assert.Equal(TimeSpan.FromMinutes(24 * 60 - 50), UbersleepApp.CurrentNap.Duration);
			phone.Click("btn_start");
			Assert.InRange(Assert.Single(History.Naps).Duration.TotalSeconds, 0, 2);
		}

		[Fact]
		public void NapOverADaylightSavingChange_RingsAfterItsRealLengthInBothModes()
		{
			// A zone file whose clocks go forward an hour in five minutes.
			var zone = Path.GetTempFileName();
			using (var file = new BinaryWriter(File.Create(zone)))
			{
				// BinaryWriter writes little-endian, so reversing each value first puts it
				// big-endian, as TZif stores its integers.
				void Int(int value) => file.Write(BinaryPrimitives.ReverseEndianness(value));
				file.Write("TZif"u8);
				file.Write(new byte[16]);
				foreach (var count in new[] { 0, 0, 0, 1, 2, 4 })
					Int(count);
				// The transition time, five minutes from now in Unix seconds.
				Int((int)DateTimeOffset.UtcNow.AddMinutes(5).ToUnixTimeSeconds());
				file.Write(new byte[] { 1, 0, 0, 0, 0, 0, 0, 0, 0, 14, 16, 1, 2 });
				file.Write("S\0D\0"u8);
			}
			// Saves TZ for the finally block; clearing cached data makes the local zone be read
			// again from the new TZ, and later from the old one.
			var tz = Environment.GetEnvironmentVariable("TZ");
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
			try
			{
				using var phone = new Phone();
				// Adding in UTC and converting gives the wall-clock time 90 real minutes ahead,
				// across the jump.
				var wakeup = DateTime.UtcNow.AddMinutes(90).ToLocalTime();
				var screen = phone.Click("button_1", "button_3", "button_0", "btn_start");
				Assert.Contains($"countdown_info_text: Wakeup at {wakeup:HH:mm}\n", screen);
				Assert.Contains("countdown_element_hours: 01 H\n", screen);
				Assert.Contains($"-- alarm at {wakeup:HH:mm}", screen);
				// Clock mode must show the same wake-up time, and starting from it must give back
				// exactly 90 minutes.
				screen = phone.Click("btn_cancel", "mode_toggle");
				Assert.Contains($"timer_element_hours: {wakeup:HH}\n", screen);
				Assert.Contains($"timer_element_minutes: {wakeup:mm}\n", screen);
				screen = phone.Click("btn_start");
				Assert.Equal(TimeSpan.FromMinutes(90), UbersleepApp.CurrentNap.Duration);
				Assert.Contains($"-- alarm at {wakeup:HH:mm}", screen);
			}
			finally
			{
				Environment.SetEnvironmentVariable("TZ", tz);
				TimeZoneInfo.ClearCachedData();
				File.Delete(zone);
			}
		}

		[Fact]
		public void Restore_LeavesWhatTheUserChangedOrDidNotLetTheAppTouch()
		{
			using var phone = new Phone();
			// Bluetooth is already off before the nap and the ringer is set to Vibrate during it;
			// rising keeps both as they are.
			phone.Host.Run(() => BluetoothAdapter.DefaultAdapter.Disable());
			phone.Click("button_5", "btn_start");
			phone.Host.Run(() => AudioManager.FromContext(UbersleepApp.Instance).RingerMode = RingerMode.Vibrate);
			Assert.Contains("ringer Vibrate | bluetooth off\n", phone.Click("btn_start"));

			phone.Host.Run(() =>
			{
				BluetoothAdapter.DefaultAdapter.Enable();
				// With both settings off, the next nap leaves the ringer at Vibrate and bluetooth
				// on.
				PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).Edit().PutBoolean("silentmode_checkbox", false).PutBoolean("bluetooth_checkbox", false).Commit();
			});
			Assert.Contains("-- alarm at", phone.Click("btn_start"));
			Assert.Contains("ringer Vibrate | bluetooth on\n", phone.Screen);
		}

		[Fact]
		public void Restart_KeepsModeStateNapHistoryAndSettings()
		{
			// Not disposed: Host.Stop ends the app without Phone.Stop, which would first reset the
			// state to Startup, so the countdown is saved as it stands.
			var first = new Phone();
			first.Set("snooze_duration", "4");
			first.Click("mode_toggle", "btn_cancel", "button_2", "button_3", "button_5", "button_9", "btn_start");
			var end = UbersleepApp.CurrentNap.End;
			first.Host.Stop();

			using var second = new Phone(first.Folder);
			var screen = second.Screen;
			Assert.Equal(UbersleepApp.AppState.Countdown, UbersleepApp.State);
			Assert.Contains("countdownLayout", screen);
			Assert.Contains("mode_toggle: timer\n", screen);
			Assert.Equal(end, UbersleepApp.CurrentNap.End);
			Assert.Contains($"-- alarm at {end:HH:mm:ss}", screen);
			Assert.Equal(end, Assert.Single(History.Naps).End);
			Assert.Equal(TimeSpan.FromMinutes(4), UbersleepApp.SnoozeDuration);
		}

		[Fact]
		public void Restart_DuringSnoozeStartsItsChallengeAgain()
		{
			// Minutes count as seconds here, so Ring's one-digit nap ends after a second and the
			// snooze setting 60 means 60 seconds.
			var first = new Phone(minutesAsSeconds: true);
			first.Set("wakeup_challenge", "NoChallenge");
			first.Set("snooze_challenge", "PressChallenge");
			first.Set("snooze_duration", "60");
			first.Ring();
			first.Host.Stop();

			using var second = new Phone(first.Folder, true);
			var screen = second.Screen;
			Assert.Equal(UbersleepApp.AppState.Snooze, UbersleepApp.State);
			Assert.Contains("content: Press 5 seconds to stop\n", screen);
			Assert.Contains("-- alarm at", screen);
		}

		[Fact]
		public void Restart_AfterTheAlarmTimeRingsAtOnceAndKeepsTheLateAlarmInTheLog()
		{
			var first = new Phone(minutesAsSeconds: true);
			first.Click("button_1", "btn_start");
			first.Host.Stop();
			// Real time passes while no host runs, taking the clock several seconds past the
			// one-second alarm.
			Thread.Sleep(6500);

			using var second = new Phone(first.Folder, true);
			Assert.Equal(UbersleepApp.AppState.Alarm, UbersleepApp.State);
			string log = null;
			second.Host.Run(() => log = SimpleStorage.EditGroup("report").Get("infos"));
			Assert.Contains("receiving alarm broadcast", log);
			Assert.Contains("*Error* Time between alarm and actual receive was a bit longer than expected *Error*", log);
		}
	}
}
