/*
 * Checks the main screen's keypad by starting the app through Phone, clicking named views and
 * searching the rendered screen text. Typed times are checked as shown digits and as wake-up times
 * worked out from the current clock, in both modes, and across a restart on the same data folder.
 */
using System;
using Ubersleep.Droid;
using Xunit;

namespace Ubersleep.Tests
{
	public class KeypadTests
	{
		[Fact]
		public void Start_OpensKeypad_ThenInStoredModeWithLastNapTime()
		{
			// Stopped without Dispose so its data folder survives for the second phone, whose
			// Dispose deletes it.
			var first = new Phone();
			var screen = first.Screen;
			Assert.Contains("== MainActivity ==", screen);
			Assert.Contains("timer_element_hours: 00 H\n", screen);
			Assert.Contains("timer_element_minutes: 00 M\n", screen);
			Assert.Contains("mode_toggle: clock\n", screen);
			Assert.Contains("Clear\n", screen);
			Assert.Contains("Start\n", screen);
			// Digits enter from the right, so 1, 2, 3 read 01 H 23 M.
			first.Click("button_1", "button_2", "button_3");
			first.Stop();
			using var second = new Phone(first.Folder);
			Assert.Contains("timer_element_hours: 01 H\n", second.Screen);
			Assert.Contains("timer_element_minutes: 23 M\n", second.Screen);
		}

		[Fact]
		public void Keypad_ShiftsDigitsInFromTheRightAndClears()
		{
			using var phone = new Phone();
			var screen = phone.Click("button_1", "button_2", "button_3");
			Assert.Contains("timer_element_hours: 01 H\n", screen);
			Assert.Contains("timer_element_minutes: 23 M\n", screen);
			// 83 minutes is the typed 01:23.
			Assert.Contains("countdown_info_text: Wakeup at " + DateTime.Now.AddMinutes(83).ToString("HH\\:mm"), screen);
			screen = phone.Click("btn_cancel");
			Assert.Contains("timer_element_hours: 00 H\n", screen);
			Assert.Contains("timer_element_minutes: 00 M\n", screen);
			// At 09:xx, (38 - 9) % 24 = 5, typed as 0, 5, 0, 0, wakes at 14:xx.
			var hours = (38 - DateTime.Now.Hour) % 24;
			screen = phone.Click("button_" + hours / 10, "button_" + hours % 10, "button_0", "button_0");
			Assert.Contains("countdown_info_text: Wakeup at 14:", screen);
		}

		[Fact]
		public void Keypad_StopsAtTwoDigitHoursAndStartsAfreshAfterAPause()
		{
			using var phone = new Phone();
			// The fifth digit is not taken once four are in.
			var screen = phone.Click("button_1", "button_2", "button_3", "button_4", "button_5");
			Assert.Contains("timer_element_hours: 12 H\n", screen);
			Assert.Contains("timer_element_minutes: 34 M\n", screen);
			// After this pause the next digit starts a new entry.
			phone.Host.Wait(5.2);
			screen = phone.Click("button_7");
			Assert.Contains("timer_element_hours: 00 H\n", screen);
			Assert.Contains("timer_element_minutes: 07 M\n", screen);
		}

		[Fact]
		public void Mode_SwitchesToClockAndBackConvertingTheTime()
		{
			using var phone = new Phone();
			phone.Click("button_1", "button_2", "button_3");
			var wakeup = DateTime.Now.AddMinutes(83);
			var screen = phone.Click("mode_toggle");
			Assert.Equal(UbersleepApp.AppMode.Clock, UbersleepApp.Mode);
			Assert.Contains("mode_toggle: timer\n", screen);
			Assert.Contains("main_ui [#FF3B1F4A]", screen);
			Assert.Contains("timer_colon: :\n", screen);
			Assert.Contains($"timer_element_hours: {wakeup:HH}\n", screen);
			Assert.Contains($"timer_element_minutes: {wakeup:mm}\n", screen);

			screen = phone.Click("btn_cancel", "button_2", "button_3", "button_5", "button_9");
			// 2359 in clock mode aims at 23:59 today; adding 59.999/60 before flooring rounds part
			// minutes up, so 118.5 minutes left give 119, shown 01:59.
			var left = TimeSpan.FromMinutes(Math.Floor((DateTime.Today.AddMinutes(23 * 60 + 59) - DateTime.Now).TotalMinutes + 59.999 / 60));
			Assert.Contains("countdown_info_text: Wakeup in " + left.ToString("hh\\:mm"), screen);

			// Clicking the hours digits returns to duration mode.
			screen = phone.Click("timer_element_hours");
			Assert.Equal(UbersleepApp.AppMode.Duration, UbersleepApp.Mode);
			Assert.Contains("main_ui [#FF1B2A49]", screen);
			Assert.DoesNotContain("timer_colon", screen);
			Assert.Contains($"timer_element_hours: {left:hh} H\n", screen);
			Assert.Contains($"timer_element_minutes: {left:mm} M\n", screen);
		}
	}
}
