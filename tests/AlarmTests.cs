/*
 * Drives the app's alarm on the simulated device and checks the wake-up screen, the ringtone, the
 * vibrations and the challenges that take the app from Alarm to Snooze. UbersleepApp.State is
 * static and outlives a ring, so the tests set it back to Startup on the main thread before they
 * ring again.
 */
using System;
using Ubersleep.Droid;
using Xunit;

namespace Ubersleep.Tests
{
	public class AlarmTests
	{
		[Fact]
		public void Alarm_RingsAndOpensWakeUpScreen_EvenOverTheSettings()
		{
			using var phone = new Phone(minutesAsSeconds: true);
			// btnSettings is clicked last, so the settings screen is in front when the alarm goes
			// off, and WakeUpActivity has to come up over it.
			phone.Click("button_1", "btn_start", "btnSettings");
			phone.Host.Wait(1.5);
			var screen = phone.Screen;
			Assert.Equal(UbersleepApp.AppState.Alarm, UbersleepApp.State);
			Assert.Contains("== WakeUpActivity ==", screen);
			Assert.Contains("content: Swipe to stop\n", screen);
			// This reads 0.0 here but 1.00 in the next test once fade_in_checkbox is false, so
			// with fade-in the sound starts silent.
			Assert.Contains("ringtone playing at volume 0.0", screen);
			Assert.Contains("wake lock held", screen);
		}

		[Fact]
		public void AlarmSound_FollowsPlayFadeInAndVolumeSettings()
		{
			using var phone = new Phone(minutesAsSeconds: true);
			phone.Set("snooze_duration", "60");
			phone.Host.Run(() => Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).Edit().PutBoolean("play_alarm_checkbox", false).Commit());
			var screen = phone.Ring();
			Assert.Contains("== WakeUpActivity ==", screen);
			Assert.DoesNotContain("ringtone", screen);
			// Its own vibrations: the first after 10 s, the next 9.5 s later.
			phone.Host.Wait(22);
			// The range allows for timing drift, and 22 s covers at least the vibrations at 10 s
			// and at 19.5 s.
			Assert.Matches("vibrated [2-9]x", phone.Screen);
			phone.Host.Back();
			phone.Host.Run(() => Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).Edit().PutBoolean("play_alarm_checkbox", true).PutBoolean("fade_in_checkbox", false).Commit());
			phone.Host.Run(() => UbersleepApp.State = UbersleepApp.AppState.Startup);
			Assert.Contains("ringtone playing at volume 1.00", phone.Ring());
			phone.Host.Back();
			Assert.DoesNotContain("ringtone", phone.Screen);
		}

		/// <summary>
		/// Shared check for a challenge that is met: the ring shows its message, done gives the
		/// answer, and the app must then be in Snooze on MainActivity with no ringtone.
		/// </summary>
		static void Passes(Phone phone, string challenge, string message, Action done)
		{
			phone.Set("wakeup_challenge", challenge);
			Assert.Contains("content: " + message + "\n", phone.Ring());
			done();
			var screen = phone.Screen;
			Assert.Equal(UbersleepApp.AppState.Snooze, UbersleepApp.State);
			Assert.Contains("== MainActivity ==", screen);
			Assert.Contains("snoozeLayout", screen);
			Assert.DoesNotContain("ringtone", screen);
			phone.Host.Run(() => UbersleepApp.State = UbersleepApp.AppState.Startup);
		}

		[Fact]
		public void WakeUpChallenges_GoOnToSnoozeWhenMet()
		{
			using var phone = new Phone(minutesAsSeconds: true);
			phone.Set("snooze_challenge", "PressChallenge");
			phone.Set("snooze_duration", "60");
			Passes(phone, "SwipeChallenge", "Swipe to stop", () => phone.Host.Gesture(true));
			Passes(phone, "TapChallenge", "Tap to stop", () => phone.Host.Gesture(false));
			Passes(phone, "FlipChallenge", "Flip to stop", () =>
			{
				phone.Host.Sensor(0, 0, 9.8f);
				phone.Host.Sensor(0, 0, -9.8f);
			});
			Passes(phone, "PressChallenge", "Press 5 seconds to stop", () =>
			{
				phone.Host.Touch(true);
				phone.Host.Wait(5.5);
				Assert.Contains("content: Release to stop\n", phone.Screen);
				phone.Host.Touch(false);
			});
			// Passes expects Snooze afterwards, so Back also meets the wake-up challenge.
			Passes(phone, "SwipeChallenge", "Swipe to stop", phone.Host.Back);
			phone.Set("wakeup_challenge", "NoChallenge");
			phone.Ring();
			Assert.Equal(UbersleepApp.AppState.Snooze, UbersleepApp.State);
		}

		[Fact]
		public void WakeUpChallenges_RefuseEarlyPressPerpendicularFlipAndWrongGesture_UnknownNameGivesPress()
		{
			using var phone = new Phone(minutesAsSeconds: true);
			phone.Set("snooze_duration", "60");
			// A swipe after the wrong input must still leave the app in Alarm, so a challenge
			// other than SwipeChallenge is still waiting.
			void Refuses(string challenge, Action wrong)
			{
				phone.Set("wakeup_challenge", challenge);
				phone.Ring();
				wrong();
				phone.Host.Gesture(true);
				Assert.Equal(UbersleepApp.AppState.Alarm, UbersleepApp.State);
				phone.Host.Back();
				phone.Host.Run(() => UbersleepApp.State = UbersleepApp.AppState.Startup);
			}
			// An unknown name gives the press challenge, and a release with 3 seconds still shown
			// does not count.
			Refuses("Bogus", () =>
			{
				Assert.Contains("content: Press 5 seconds to stop\n", phone.Screen);
				phone.Host.Touch(true);
				phone.Host.Wait(2.5);
				Assert.Contains("content: Press 3 seconds to stop\n", phone.Screen);
				phone.Host.Touch(false);
			});
			Refuses("FlipChallenge", () =>
			{
				phone.Host.Sensor(0, 0, 9.8f);
				// The second reading has gravity along x, which is on its side rather than face
				// down, so the flip is not completed.
				phone.Host.Sensor(9.8f, 0, 0.5f);
			});
			Refuses("TapChallenge", () => { });
		}
	}
}
