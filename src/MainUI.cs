/*
 * Drives the main screen's hour and minute entry, the running countdown and which panels are
 * visible. Values live in each time element's TextViews and are read and written through the
 * TimeElementHelper extensions, so Time and Countdown are views over the screen, not stored
 * fields. ToggleMode converts the entered value between a nap length and a wall-clock wakeup time.
 * UpdateScreen lays out the screen for the current app state and, in Countdown, starts a 200 ms
 * timer that recomputes the remaining time. UpdateScreen and the activity's OnPause stop that
 * timer.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PerpetualEngine.Storage;

namespace Ubersleep.Droid {

	public class MainUI : Java.Lang.Object {

		private View mainViewContainer;

		private LinearLayout timer_element_hours;
		private LinearLayout timer_element_minutes;
		private TextView timer_colon;

		private LinearLayout countdown_element_hours;
		private LinearLayout countdown_element_minutes;
		private LinearLayout countdown_element_seconds;

		private PerpetualEngine.SimpleTimer refreshUITimer;

		/// <summary>
		/// The handler receives clicks from the digit buttons, found by resource name button_0 to
		/// button_9, and from start and cancel.
		/// </summary>
		public MainUI(View mainViewContainer, EventHandler handler) {
			this.mainViewContainer = mainViewContainer;

			timer_element_hours = mainViewContainer.FindViewById<LinearLayout>(Resource.Id.timer_element_hours);
			timer_element_minutes = mainViewContainer.FindViewById<LinearLayout>(Resource.Id.timer_element_minutes);
			timer_colon = mainViewContainer.FindViewById<TextView>(Resource.Id.timer_colon);

			countdown_element_hours = mainViewContainer.FindViewById<LinearLayout>(Resource.Id.countdown_element_hours);
			countdown_element_minutes = mainViewContainer.FindViewById<LinearLayout>(Resource.Id.countdown_element_minutes);
			countdown_element_seconds = mainViewContainer.FindViewById<LinearLayout>(Resource.Id.countdown_element_seconds);

			// Runs after the element lookups, because it writes to those fields.
			UpdateUnits();

			FontManager.ApplyFont(mainViewContainer);

			// Tapping the hour or minute digits also switches mode.
			timer_element_hours.Click += delegate {
				ToggleMode();
			};
			timer_element_minutes.Click += delegate {
				ToggleMode();
			};

			for (int i = 0; i < 10; i++) {
				int buttonId = mainViewContainer.Resources.GetIdentifier("button_" + i, "id", mainViewContainer.Context.PackageName);
				mainViewContainer.FindViewById<Button>(buttonId).Click += handler;
			}
			mainViewContainer.FindViewById<Button>(Resource.Id.btn_start).Click += handler;
			mainViewContainer.FindViewById<Button>(Resource.Id.btn_cancel).Click += handler;
			refreshUITimer = PerpetualEngine.SimpleTimer.Create();
		}

		public void ToggleMode() {
			// Only in Startup, so a running countdown or snooze is never reinterpreted.
			if (UbersleepApp.State != UbersleepApp.AppState.Startup) {
				return;
			}

			Vibrator vibrator = UbersleepApp.Instance.GetSystemService(Context.VibratorService) as Vibrator;
			vibrator.Vibrate(10);

			TimeSpan timeOfDay;
			if (UbersleepApp.Mode == UbersleepApp.AppMode.Duration) {
				UbersleepApp.Mode = UbersleepApp.AppMode.Clock;
				// Now plus the duration, as local time since today's midnight. For 2:30 at 23:00
				// this gives 25:30, which the loop reduces to 01:30.
				timeOfDay = (DateTime.UtcNow + Time).ToLocalTime() - DateTime.Today;
				while (timeOfDay.TotalHours > 24) {
					timeOfDay -= TimeSpan.FromHours(24);
				}
				MainActivity.ModeButton.Text = "timer";
			}
			else {
				UbersleepApp.Mode = UbersleepApp.AppMode.Duration;
				// The same conversion as ButtonPressed: target minus now, plus 59,999 ms so
				// flooring rounds a partial minute up, wrapped to a non-negative value.
				timeOfDay = DateTime.Today + Time - DateTime.Now + TimeSpan.FromMilliseconds(59999);
				while (timeOfDay < TimeSpan.Zero) {
					timeOfDay += TimeSpan.FromHours(24);
				}
				// A daylight-saving change before the target shortens or lengthens the nap by its shift.
				timeOfDay -= TimeZoneInfo.Local.GetUtcOffset(DateTime.Now + timeOfDay) - TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
				MainActivity.ModeButton.Text = "clock";
			}
			Time = TimeSpan.FromMinutes(Math.Floor(timeOfDay.TotalMinutes));

			UpdateUnits();
		}

		private void UpdateUnits() {
			// In clock mode the hour and minute unit labels are hidden and the colon is shown
			// instead.
			timer_element_hours.SetUnit("H");
			timer_element_minutes.SetUnit("M");
			countdown_element_hours.SetUnit("H");
			countdown_element_minutes.SetUnit("M");
			countdown_element_seconds.SetUnit("S");

			var isClock = (UbersleepApp.Mode == UbersleepApp.AppMode.Clock);
			timer_colon.Visibility = isClock ? ViewStates.Visible : ViewStates.Gone;
			timer_element_hours.SetUnit(isClock ? ViewStates.Gone : ViewStates.Visible);
			timer_element_minutes.SetUnit(isClock ? ViewStates.Gone : ViewStates.Visible);

			UpdateBackground(mainViewContainer);
		}

		public static void UpdateBackground(View view) {
			if (UbersleepApp.Mode == UbersleepApp.AppMode.Duration) {
				view.SetBackgroundColor(UbersleepApp.Instance.Resources.GetColor(Resource.Color.backgroundDuration));
			}
			else {
				view.SetBackgroundColor(UbersleepApp.Instance.Resources.GetColor(Resource.Color.backgroundClock));
			}

			// When the We.Are.Debug flag is set, a fixed dark red replaces the mode color.
			if (We.Are.Debug) {
				view.SetBackgroundColor(Color.Rgb(120, 33, 33));
			}
		}

		/// <summary>
		/// The getter builds the value from the shown digits, so minutes above 59 carry: 00:99
		/// reads as 1 h 39 min. The setter folds days into hours (1 day 2 h shows 26) and drops
		/// seconds.
		/// </summary>
		public TimeSpan Time {
			get {
				int hours = timer_element_hours.GetValue();
				int minutes = timer_element_minutes.GetValue();
				return new TimeSpan(hours, minutes, 0);
			}
			set {
				timer_element_hours.SetValue(value.Hours + 24 * value.Days);
				timer_element_minutes.SetValue(value.Minutes);
			}
		}

		public TimeSpan Countdown {
			get {
				return new TimeSpan(countdown_element_hours.GetValue(), countdown_element_minutes.GetValue(), countdown_element_seconds.GetValue());
			}
			set {
				// Adding 999 ms rounds seconds up, so 4.2 s left shows 00:00:05. Negative
				// components are clamped to 0 by SetValue.
				TimeSpan computedCountdown = value + TimeSpan.FromMilliseconds(999);
				countdown_element_hours.SetValue(computedCountdown.Hours + 24 * computedCountdown.Days);
				countdown_element_minutes.SetValue(computedCountdown.Minutes);
				countdown_element_seconds.SetValue(computedCountdown.Seconds);
			}
		}

		public void AddTimeDigit(char symbol) {
			int hours = timer_element_hours.GetValue();
			int minutes = timer_element_minutes.GetValue();
			// Shifts digits left across HH:MM, so 01:23 plus 4 gives 12:34. Once hours reach 10,
			// further digits are ignored. Minutes can exceed 59, e.g. 00:09 plus 9 gives 00:99.
			if (hours >= 10) {
				return;
			}
			timer_element_hours.SetValue((hours * 10) + (minutes / 10));
			timer_element_minutes.SetValue((minutes % 10) * 10 + int.Parse(symbol.ToString()));
		}

		public void UpdateScreen() {
			Report.Info("UpdateScreen: " + UbersleepApp.State);

			StopRefreshUITimer();
			switch (UbersleepApp.State) {
				case UbersleepApp.AppState.Startup:
					// The history panel appears only when at least one nap is stored.
					bool hasHistory = History.Naps.Count > 0;
					AdjustScreen(Color.White, ButtonView.ButtonStyle.Clear, ButtonView.ButtonStyle.Start, true, true, false, false, hasHistory);
					break;
				case UbersleepApp.AppState.Countdown:
					// The round trip normalizes the digits, e.g. 00:99 is rewritten as 01:39.
					Time = Time;
					StartRefreshUITimer();

					Color white20 = mainViewContainer.Resources.GetColor(Resource.Color.white20);
					AdjustScreen(white20, ButtonView.ButtonStyle.Cancel, ButtonView.ButtonStyle.Rise, true, false, true, false, false);
					break;
				case UbersleepApp.AppState.Snooze:
					AdjustScreen(Color.White, ButtonView.ButtonStyle.Invisible, ButtonView.ButtonStyle.Invisible, false, false, false, true, false);
					break;
			}
		}

		/// <summary>
		/// Hidden panels use Gone, so they take no layout space.
		/// </summary>
		private void AdjustScreen(Color timerColor, ButtonView.ButtonStyle buttonNegStyle, ButtonView.ButtonStyle buttonPosStyle, bool timerVisible, bool numpadVisible, bool countdownVisible, bool snoozeVisible, bool historyVisible) {
			var buttonNeg = mainViewContainer.FindViewById<ButtonView>(Resource.Id.btn_cancel);
			var buttonPos = mainViewContainer.FindViewById<ButtonView>(Resource.Id.btn_start);

			buttonNeg.CurrentButtonStyle = buttonNegStyle;
			buttonPos.CurrentButtonStyle = buttonPosStyle;

			timer_element_hours.SetFontColor(timerColor);
			timer_element_minutes.SetFontColor(timerColor);
			timer_colon.SetTextColor(timerColor);

			LinearLayout timerLayout = mainViewContainer.FindViewById<LinearLayout>(Resource.Id.timerLayout);
			View numpadLayout = mainViewContainer.FindViewById(Resource.Id.numpadLayout);
			View countdownLayout = mainViewContainer.FindViewById(Resource.Id.countdownLayout);
			View snoozeLayout = mainViewContainer.FindViewById(Resource.Id.snoozeLayout);
			View historyLayout = mainViewContainer.FindViewById(Resource.Id.historyLayout);

			timerLayout.Visibility = timerVisible ? ViewStates.Visible : ViewStates.Gone;
			numpadLayout.Visibility = numpadVisible ? ViewStates.Visible : ViewStates.Gone;
			countdownLayout.Visibility = countdownVisible ? ViewStates.Visible : ViewStates.Gone;
			snoozeLayout.Visibility = snoozeVisible ? ViewStates.Visible : ViewStates.Gone;
			historyLayout.Visibility = historyVisible ? ViewStates.Visible : ViewStates.Gone;
		}

		public void StartRefreshUITimer() {
			// Recomputed from the nap end in UTC on each tick, so missed ticks never make the
			// display drift.
			refreshUITimer.Repeat(TimeSpan.FromMilliseconds(200), () => {
				Countdown = UbersleepApp.CurrentNap.End.ToUniversalTime() - DateTime.UtcNow;
			}, true);
		}

		public void StopRefreshUITimer() {
			refreshUITimer.Clear();
		}

	}

	public static class TimeElementHelper {

		public static void SetUnit(this LinearLayout timeElement, ViewStates visibility) {
			timeElement.FindViewById<TextView>(Resource.Id.timer_unit).Visibility = visibility;
		}

		public static void SetUnit(this LinearLayout timeElement, string unit) {
			timeElement.FindViewById<TextView>(Resource.Id.timer_unit).Text = unit;
		}

		public static void SetValue(this LinearLayout timeElement, int value) {
			// Pads to two digits and shows negatives as 00. Values above 99 print all their
			// digits.
			timeElement.FindViewById<TextView>(Resource.Id.timer_value).Text = string.Format("{0:00}", (value < 0) ? 0 : value);
		}

		public static int GetValue(this LinearLayout timeElement) {
			// Parsed as a byte, so text above 255 throws OverflowException and non-numeric text
			// throws FormatException.
			return Convert.ToByte(timeElement.FindViewById<TextView>(Resource.Id.timer_value).Text);
		}

		public static void SetFontColor(this LinearLayout timeElement, Android.Graphics.Color color) {
			timeElement.FindViewById<TextView>(Resource.Id.timer_unit).SetTextColor(color);
			timeElement.FindViewById<TextView>(Resource.Id.timer_value).SetTextColor(color);
		}

	}
}
