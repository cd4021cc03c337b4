using System;
using Android.App;
using Android.Content;
using Android.Preferences;
using Android.Runtime;
using PerpetualEngine.Storage;
using Ubersleep.Droid.Challenges;

namespace Ubersleep.Droid
{
	/// <summary>
	/// Holds the mode, the state and the current nap, kept in storage so they survive a restart, and
	/// does what each state change needs before telling the screens.
	/// </summary>
	[Application]
	public class UbersleepApp : Application
	{
		public enum AppMode { Duration, Clock }
		public enum AppState { Startup, Countdown, Alarm, Snooze }

		static SimpleStorage storage = SimpleStorage.EditGroup("app");
		static AppMode mode;
		static AppState state;
		static Nap currentNap;
		static WakeUp wakeUp;

		public static UbersleepApp Instance { get; private set; }
		public event Action StateChanged = delegate { };
		public Challenge SnoozeChallenge { get; set; }
		public Challenge WakeupChallenge { get; set; }
		public string NotificationChannelId { get; } = "ubersleep";

		public UbersleepApp(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		public override void OnCreate()
		{
			base.OnCreate();
			Instance = this;
			FontManager.SetContext(this);
			NotificationManager.FromContext(this).CreateNotificationChannel(new NotificationChannel(NotificationChannelId, "Ubersleep", NotificationImportance.High));
			mode = storage.Get("mode", AppMode.Duration);
			state = storage.Get("state", AppState.Startup);
			currentNap = storage.Get("nap", new Nap(DateTime.Now, TimeSpan.Zero));
			// Alarms and challenges do not outlive the app: a restored state gets them again.
			if (state == AppState.Countdown)
			{
				Alarm.Set(CurrentNap.End.ToUniversalTime() - DateTime.UtcNow, GetString(Resource.String.AlarmIsSet));
			}
			else if (state != AppState.Startup)
			{
				Enter(state);
			}
		}

		public static AppMode Mode
		{
			get { return mode; }
			set
			{
				mode = value;
				storage.Put("mode", value);
			}
		}

		internal static Nap CurrentNap
		{
			get { return currentNap; }
			set
			{
				currentNap = value;
				storage.Put("nap", value);
			}
		}

		/// <summary>
		/// The snooze_duration setting in minutes, or in seconds when minutes are tested as seconds.
		/// </summary>
		public static TimeSpan SnoozeDuration
		{
			get
			{
				int duration = int.Parse(PreferenceManager.GetDefaultSharedPreferences(Instance).GetString("snooze_duration", "1"));
				return We.Have.MinutesAsSeconds ? TimeSpan.FromSeconds(duration) : TimeSpan.FromMinutes(duration);
			}
		}

		public static AppState State
		{
			get { return state; }
			set
			{
				state = value;
				storage.Put("state", value);
				Instance.Enter(value);
				Instance.StateChanged();
			}
		}

		void Enter(AppState newState)
		{
			switch (newState)
			{
				case AppState.Countdown:
					Alarm.Set(CurrentNap.Duration, GetString(Resource.String.AlarmIsSet));
					SilentMode.Enable();
					Bluetooth.Disable();
					break;
				case AppState.Alarm:
					wakeUp = new WakeUp();
					// Only a resumed MainActivity opens the wake-up screen itself.
					if (!UbersleepActivity.Visible)
					{
						StartActivity(new Intent(this, typeof(WakeUpActivity)).AddFlags(ActivityFlags.NewTask));
					}
					break;
				case AppState.Snooze:
					StopSound();
					// The alarm is set first, so a challenge that succeeds at once can unset it.
					Alarm.Set(SnoozeDuration);
					SnoozeChallenge = Challenge.FromString(PreferenceManager.GetDefaultSharedPreferences(this).GetString("snooze_challenge", "MoveChallenge"));
					SnoozeChallenge.StartChallenge(() => {
						State = AppState.Startup;
					}, () => {
						// The snooze alarm comes back by itself.
					});
					break;
				case AppState.Startup:
					StopSound();
					Alarm.Unset();
					SilentMode.Disable();
					Bluetooth.Restore();
					break;
			}
		}

		static void StopSound()
		{
			wakeUp?.Stop();
			wakeUp = null;
		}
	}
}
