/*
 * Opens the settings screen and checks how the snooze duration setting is shown and applied,
 * including zero or empty input.
 */
using System;
using Ubersleep.Droid;
using Xunit;

namespace Ubersleep.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void Settings_ShowSnoozeMinutesAndPutZeroOrEmptyBackToOne()
		{
			using var phone = new Phone();
			Assert.Contains("snooze_duration: 1 min = (default) 1\n", phone.Click("btnSettings"));
			Assert.Null(phone.Host.Pref("snooze_duration", "3"));
			Assert.Contains("snooze_duration: 3 min = 3\n", phone.Screen);
			Assert.Equal(TimeSpan.FromMinutes(3), UbersleepApp.SnoozeDuration);
			// Zero and empty each bring a toast and put the value back to 1.
			foreach (var value in new[] { "0", "" })
			{
				phone.Host.Pref("snooze_duration", value);
				var screen = phone.Screen;
				Assert.Contains("-- toast: Snooze duration cannot be empty or 0. Setting back to default.\n", screen);
				Assert.Contains("snooze_duration: 1 min = 1\n", screen);
			}
			phone.Host.Back();
			Assert.Contains("== MainActivity ==", phone.Screen);
		}
	}
}
