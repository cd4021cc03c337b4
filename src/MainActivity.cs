/*
 * Main screen activity. It builds MainUI over the layout and sends every digit, start and cancel
 * press to ButtonPressed. It redraws the screen on each app state change, subscribing to
 * UbersleepApp.StateChanged only while resumed. In Startup, key presses build the nap and Start
 * moves to Countdown. In Countdown, Start records a shortened nap and Cancel removes it. The Alarm
 * state launches WakeUpActivity, and the Snooze state inserts the snooze challenge view and
 * forwards screen touches to it.
 */
using System;
using Android.App;
using Android.OS;
using Android.Preferences;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Runtime;
using Ubersleep.Droid.Challenges;
using Ubersleep.Droid;
using AndroidAlertDialog = Android.App.AlertDialog;
using Android.Content.PM;
using Android.Content;
using PerpetualEngine.Storage;

namespace Ubersleep.Droid {
	[Activity(MainLauncher = true, Theme = "@style/Theme.Ubersleep", LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait)]
	public class MainActivity : UbersleepActivity {

		private MainUI ui;
		/// <summary>
		/// Static, so it is shared across instances of the activity. UpdateActivity resets it to
		/// null on every state update, so the next digit starts a fresh entry.
		/// </summary>
		private static DateTime? lastDigitEntered = null;
		/// <summary>
		/// Static so MainUI.ToggleMode can relabel it. The label names the mode a press switches
		/// to.
		/// </summary>
		public static Button ModeButton;
		public static TextView TimerInfo;

		public static MainActivity Instance;

		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);
			Instance = this;
			SetContentView(Resource.Layout.activity_main);

			ui = new MainUI(FindViewById(Resource.Id.main_ui), ButtonPressed);

			if (UbersleepApp.Mode == UbersleepApp.AppMode.Duration) {
				ui.Time = UbersleepApp.CurrentNap.Duration;
			}
			else {
				ui.Time = UbersleepApp.CurrentNap.End.TimeOfDay;
			}
			// Truncates to whole minutes, e.g. a clock end of 07:30:42 becomes 07:30.
			ui.Time = TimeSpan.FromMinutes(Math.Floor(ui.Time.TotalMinutes));

			FindViewById<Button>(Resource.Id.btnSettings).Click += delegate {
				StartActivity(new Intent(this, typeof(SettingsActivity)));
			};

			ModeButton = FindViewById<Button>(Resource.Id.mode_toggle);
			ModeButton.Click += delegate {
				ui.ToggleMode();
			};
			ModeButton.Text = (UbersleepApp.Mode == UbersleepApp.AppMode.Duration) ? "clock" : "timer";

			TimerInfo = FindViewById<TextView>(Resource.Id.countdown_info_text);

		}

		protected override void OnResume() {
			base.OnResume();
			// Paired with the removal in OnPause. The handler marshals to the UI thread through
			// RunOnUiThread before touching views.
			UbersleepApp.Instance.StateChanged += UpdateActivityOnUiThread;
			UpdateActivity();
		}

		protected override void OnPause() {
			ui.StopRefreshUITimer();
			UbersleepApp.Instance.StateChanged -= UpdateActivityOnUiThread;
			FindViewById<ViewGroup>(Resource.Id.main_ui).RemoveView(FindViewById<ViewGroup>(Resource.Id.snoozeLayout));
			base.OnPause();
		}

		private void UpdateActivityOnUiThread() {
			RunOnUiThread(UpdateActivity);
		}

		private void UpdateActivity() {
			ui.UpdateScreen();
			lastDigitEntered = null;

			// Detached on every update and re-attached only in OnSnooze, so repeated updates never
			// stack touch handlers.
			FindViewById(Resource.Id.main_ui).Touch -= TouchedSnoozeScreen;
			switch (UbersleepApp.State) {
				case UbersleepApp.AppState.Alarm:
					OnAlarm();
					break;
				case UbersleepApp.AppState.Snooze:
					OnSnooze();
					break;
			}
		}

		private void OnAlarm() {
			Intent intent = new Intent(this, typeof(WakeUpActivity));
			StartActivity(intent);
		}

		private void OnSnooze() {
			View snoozeChallenge = UbersleepApp.Instance.SnoozeChallenge.CreateView(LayoutInflater, new Handler());
			var snoozeLayout = FindViewById<ViewGroup>(Resource.Id.snoozeLayout);
			// Inserted at index 1. ShowAlternativeChallenge later hides the view by that index.
			snoozeLayout.AddView(snoozeChallenge, 1);
			var tryAnotherButton = FindViewById<Button>(Resource.Id.btn_try_another_challenge);
			if (UbersleepApp.Instance.SnoozeChallenge is PressChallenge) {
				tryAnotherButton.Visibility = ViewStates.Invisible;
				UbersleepApp.Instance.SnoozeChallenge.Message = "Press 5 seconds to stop";
			}
			else {
				tryAnotherButton.Visibility = ViewStates.Visible;
				// Keeps the first three children and drops extras, such as a press challenge view
				// that ShowAlternativeChallenge appended earlier.
				while (snoozeLayout.ChildCount > 3) {
					snoozeLayout.RemoveViewAt(3);
				}
				// Removing before adding keeps exactly one subscription, however often snooze is
				// shown.
				FindViewById<Button>(Resource.Id.btn_try_another_challenge).Click -= ShowAlternativeChallenge;
				FindViewById<Button>(Resource.Id.btn_try_another_challenge).Click += ShowAlternativeChallenge;
			}
			FindViewById(Resource.Id.main_ui).Touch += TouchedSnoozeScreen;
		}

		private void ShowAlternativeChallenge(object sender, EventArgs e) {
			UbersleepApp.Instance.SnoozeChallenge.Abort();
			UbersleepApp.Instance.SnoozeChallenge = new PressChallenge();
			var snoozeLayout = FindViewById<ViewGroup>(Resource.Id.snoozeLayout);
			// Hides the original challenge at index 1 and appends the press challenge. Completing
			// it returns the app to Startup.
			snoozeLayout.GetChildAt(1).Visibility = ViewStates.Gone;
			snoozeLayout.AddView(UbersleepApp.Instance.SnoozeChallenge.CreateView(LayoutInflater, new Handler()));
			FindViewById<Button>(Resource.Id.btn_try_another_challenge).Visibility = ViewStates.Gone;
			UbersleepApp.Instance.SnoozeChallenge.StartChallenge(() => {
				UbersleepApp.State = UbersleepApp.AppState.Startup;
			},() => {

			});
		}

		private void TouchedSnoozeScreen(object sender, View.TouchEventArgs args) {
			UbersleepApp.Instance.SnoozeChallenge.OnTouchEvent(args.Event);
		}

		private void ButtonPressed(object sender, EventArgs e) {
			Vibrator vibrator = GetSystemService(VibratorService) as Vibrator;
			vibrator.Vibrate(10);

			bool isStart = (sender as Button).Id == Resource.Id.btn_start;
			bool isReset = (sender as Button).Id == Resource.Id.btn_cancel;
			switch (UbersleepApp.State) {
				case UbersleepApp.AppState.Startup:
					if (isReset) {
						ui.Time = TimeSpan.Zero;
					}
					if (!isStart && !isReset) {
						// The first digit, or any digit more than 5 s after the previous one,
						// clears the time first. Quick presses of 1 then 3 give 00:13, while a 3
						// after a 6 s pause gives 00:03.
						if (lastDigitEntered == null || (DateTime.Now - lastDigitEntered).Value > TimeSpan.FromSeconds(5)) {
							ui.Time = TimeSpan.Zero;
						}
						ui.AddTimeDigit((sender as Button).Text[0]);
						lastDigitEntered = DateTime.Now;
					}
					TimeSpan nap;
					if (UbersleepApp.Mode == UbersleepApp.AppMode.Duration) {
						nap = ui.Time;
					}
					else {
						// Target minus now, plus 59,999 ms, so the flooring below rounds a partial
						// minute up. For a 07:00 target at 06:58:30 this gives 2:29.999, which
						// floors to 2 minutes.
						nap = DateTime.Today + ui.Time - DateTime.Now + TimeSpan.FromMilliseconds(59999);
					}
					// A negative value means the target already passed today. For 06:00 at 23:00
					// it is about -17 h, and adding 24 h gives 7 h.
					while (nap < TimeSpan.Zero) {
						nap += TimeSpan.FromHours(24);
					}
					if (UbersleepApp.Mode == UbersleepApp.AppMode.Clock) {
						// The target is a wall-clock time: a daylight-saving change before it
						// shortens or lengthens the real nap by its shift.
						nap -= TimeZoneInfo.Local.GetUtcOffset(DateTime.Now + nap) - TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
					}
					nap = TimeSpan.FromMinutes(Math.Floor(nap.TotalMinutes));
					// Only the minute component is used, so 1:25 becomes 25 seconds.
					if (We.Have.MinutesAsSeconds) {
						nap = TimeSpan.FromSeconds(nap.Minutes);
					}
					// CurrentNap is replaced on every key press so the info text previews it. Only
					// Start with a positive duration records history and begins Countdown.
					Nap currentNap = new Nap(DateTime.Now, nap);
					UbersleepApp.CurrentNap = currentNap;
					if (isStart && UbersleepApp.CurrentNap != null && UbersleepApp.CurrentNap.Duration > TimeSpan.Zero) {
						History.AddNap(currentNap);
						UbersleepApp.State = UbersleepApp.AppState.Countdown;
					}
					if (UbersleepApp.Mode == UbersleepApp.AppMode.Duration) {
						TimerInfo.Text = "Wakeup at " + UbersleepApp.CurrentNap.End.ToString("HH\\:mm");
					}
					else {
						TimerInfo.Text = "Wakeup in " + UbersleepApp.CurrentNap.Duration.ToString("hh\\:mm");
					}
					break;
				case UbersleepApp.AppState.Countdown:
					if (isStart) {
						// Ending early stores the elapsed time: the planned duration minus the
						// countdown still shown.
						History.UpdateLastDuration(UbersleepApp.CurrentNap.Duration - ui.Countdown);
						UbersleepApp.State = UbersleepApp.AppState.Startup;
					}
					if (isReset) {
						History.RemoveLastNap();
						UbersleepApp.State = UbersleepApp.AppState.Startup;
					}
					break;
			}
		}

	}
}
