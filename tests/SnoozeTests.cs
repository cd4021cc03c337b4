/*
 * Drives the snooze phase by ringing a short nap with minutes counted as seconds, then feeding
 * three-axis sensor readings once per second through the host. Readings that change direction or
 * force keep the snooze challenge going; readings that barely change count as stillness, after
 * which the alarm comes back.
 */
using System;
using System.Text.RegularExpressions;
using Ubersleep.Droid;
using Xunit;

namespace Ubersleep.Tests
{
	public class SnoozeTests
	{
		/// <summary>
		/// still and turned have the same force, about 9.8, but point about 10 degrees apart;
		/// pushed keeps the direction and adds 0.7; shaken differs by about 0.1 and under 2
		/// degrees.
		/// </summary>
		static readonly float[] still = { 0, 0, 9.8f }, turned = { 0, 1.7f, 9.65f }, pushed = { 0, 0, 10.5f }, shaken = { 0, 0.3f, 9.9f };

		static Phone Snoozing(int seconds)
		{
			var phone = new Phone(minutesAsSeconds: true);
			phone.Set("snooze_duration", seconds.ToString());
			phone.Ring();
			phone.Host.Gesture(true);
			return phone;
		}

		/// <summary>
		/// Feeds a, b, a, b and so on once per second, so six seconds give three of each.
		/// </summary>
		static void Hold(Phone phone, float[] a, float[] b, int seconds)
		{
			for (int i = 0; i < seconds; i++)
			{
				var reading = i % 2 == 0 ? a : b;
				phone.Host.Sensor(reading[0], reading[1], reading[2]);
				phone.Host.Wait(1);
			}
		}

		[Fact]
		public void Snooze_MovingThroughItReturnsToKeypad()
		{
			using var phone = Snoozing(16);
			var screen = phone.Screen;
			Assert.Equal(UbersleepApp.AppState.Snooze, UbersleepApp.State);
			Assert.Contains("btn_try_another_challenge: try another challenge\n", screen);
			Assert.Contains("-- notification 2: Keep moving your device", screen);
			Assert.Contains("-- alarm at " + DateTime.Now.AddSeconds(16).ToString("HH:mm"), screen);
			// Moves that only turn the phone, then moves that only change the force.
			Hold(phone, still, turned, 6);
			Assert.Contains("Keep moving for", phone.Screen);
			// After twelve seconds of movement, within the 16-second snooze, the app is back at
			// the keypad with the phone restored.
			Hold(phone, pushed, still, 6);
			screen = phone.Screen;
			Assert.Equal(UbersleepApp.AppState.Startup, UbersleepApp.State);
			Assert.Contains("numpadLayout", screen);
			Assert.Contains("ringer Normal | bluetooth on\n", screen);
			Assert.DoesNotContain("notification", screen);
		}

		[Fact]
		public void Snooze_StillnessIsNotMadeUpAndTheAlarmComesBack_ThenThePressChallengeEndsIt()
		{
			using var phone = Snoozing(16);
			// Changes under half a unit and five degrees are no movement.
			Hold(phone, still, shaken, 6);
			Assert.Contains("Your device has stopped moving; maybe you dozed away again!", phone.Screen);
			Hold(phone, still, turned, 6);
			// Twelve seconds of readings plus 4.5 pass the 16-second snooze, so the alarm rings
			// again.
			phone.Host.Wait(4.5);
			var screen = phone.Screen;
			Assert.Equal(UbersleepApp.AppState.Alarm, UbersleepApp.State);
			Assert.Contains("content: Swipe to stop\n", screen);

			phone.Host.Gesture(true);
			phone.Host.Wait(2.5);
			Assert.Single(Regex.Matches(phone.Screen, "Keep moving for"));
			screen = phone.Click("btn_try_another_challenge");
			Assert.Contains("content: Press 5 seconds to stop\n", screen);
			Assert.DoesNotContain("btn_try_another_challenge", screen);
			Assert.DoesNotContain("notification 2", screen);
			phone.Host.Touch(true);
			phone.Host.Wait(5.5);
			phone.Host.Touch(false);
			Assert.Contains("numpadLayout", phone.Screen);
		}
	}
}
