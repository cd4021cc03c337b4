/*
 * Full-screen alarm activity. It shows over the lock screen, turns the screen on, then loads the
 * wakeup challenge named in preferences (default SwipeChallenge) and forwards touches to it.
 * Completing the challenge, or pressing Back, dismisses the alarm. The state becomes Snooze, or
 * Startup when We.Have.DisabledSnooze is set, and the main activity is brought up.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Content.PM;
using Android.Widget;
using Android.Preferences;
using Ubersleep.Droid.Challenges;
using Ubersleep.Droid;

namespace Ubersleep.Droid {
	[Activity(NoHistory = false, Theme = "@style/Theme.Ubersleep", ExcludeFromRecents = false, LaunchMode = LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Portrait, ShowForAllUsers = true, ShowWhenLocked = true, TurnScreenOn = true, ResizeableActivity = false)]
	public class WakeUpActivity : UbersleepActivity {

		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);

			Window.AddFlags(WindowManagerFlags.AllowLockWhileScreenOn | WindowManagerFlags.DismissKeyguard | WindowManagerFlags.KeepScreenOn | WindowManagerFlags.ShowWhenLocked | WindowManagerFlags.TurnScreenOn);
			Window.DecorView.SystemUiVisibility = StatusBarVisibility.Hidden;
			// Closes open system dialogs, such as the notification shade, so the challenge is on
			// top.
			SendBroadcast(new Intent(Intent.ActionCloseSystemDialogs));

			SetContentView(Resource.Layout.activity_wakeup);
			var wakeupLayout = FindViewById<Android.Widget.LinearLayout>(Resource.Id.wakeupLayout);
			FontManager.ApplyFont(wakeupLayout);
			MainUI.UpdateBackground(wakeupLayout);

			string challengeName = PreferenceManager.GetDefaultSharedPreferences(this).GetString("wakeup_challenge", "SwipeChallenge");
			UbersleepApp.Instance.WakeupChallenge = Challenge.FromString(challengeName);
			wakeupLayout.AddView(UbersleepApp.Instance.WakeupChallenge.CreateView(LayoutInflater, null));
			UbersleepApp.Instance.WakeupChallenge.StartChallenge(() => {
				Dismiss();
			},()=> {

			});
		}

		public override bool OnTouchEvent(MotionEvent e) {
			UbersleepApp.Instance.WakeupChallenge.OnTouchEvent(e);
			// Reports the event as not consumed after passing it to the challenge.
			return false;
		}

		private void Dismiss() {
			// The state is set before starting MainActivity, so its OnResume already sees Snooze
			// or Startup. Finish then removes this activity.
			UbersleepApp.State = (We.Have.DisabledSnooze ? UbersleepApp.AppState.Startup : UbersleepApp.AppState.Snooze);
			StartActivity(new Intent(this, typeof(MainActivity)));
			Finish();
		}

		public override void OnBackPressed() {
			Dismiss();
		}

	}
}
