/*
 * Foreground service that requires the device to keep moving until shortly before the snooze ends.
 * Accelerometer readings refresh the last-movement time. A loop on a pool thread checks that time
 * each second and reports the remaining seconds through Countdown, negated once a pause has been
 * too long. At the end it calls OnFailure or OnSuccess and stops itself. The static callbacks are
 * read when they fire, so whoever assigned them last gets the result. OnDestroy clears running so
 * the loop ends early.
 */
using Android.App;
using Android.Content;
using Android.Hardware;
using Android.OS;
using System;
using System.Threading.Tasks;

namespace Ubersleep.Droid.Challenges
{
	[Service]
	public class MoveService : Service, ISensorEventListener
	{
		TimeSpan maxPauseTime;
		SensorManager sensorManager;
		DateTime lastMovement;
		DateTime endTime;
		double previousMagnitude;
		double[] previousDirection = null;
		bool running;
		public static Action<int> Countdown = seconds => { };
		public static Action OnSuccess = () => { };
		public static Action OnFailure = () => { };

		public override void OnCreate()
		{
			base.OnCreate();
			// Allowed pause is a quarter of the snooze; for example, a 600-second snooze permits
			// 150 seconds without movement.
			maxPauseTime = TimeSpan.FromSeconds(UbersleepApp.SnoozeDuration.TotalSeconds / 4);
			sensorManager = (SensorManager)GetSystemService(SensorService);
		}

		public override void OnStart(Intent intent, int startId)
		{
			base.OnStart(intent, startId);
			sensorManager.RegisterListener(this, sensorManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Normal);
			running = true;
			ShowNotification();
			WatchMovements();
			if (We.Are.Debug)
				Msg.Show("starting move challenge");
		}

		public override void OnDestroy()
		{
			if (We.Are.Debug)
				Msg.Show("stopping move challenge");
			sensorManager.UnregisterListener(this);
			running = false;
			base.OnDestroy();
		}

		private void ShowNotification()
		{
			var pendingIntent = PendingIntent.GetActivity(this, 0, new Intent(this, typeof(MainActivity)), 0);
			Notification notification = new Notification.Builder(this, UbersleepApp.Instance.NotificationChannelId)
				.SetContentTitle("Ubersleep")
				.SetContentText(Resources.GetString(Resource.String.move_challenge_notification))
				.SetSmallIcon(Resource.Drawable.bell)
				.SetContentIntent(pendingIntent)
				.SetOngoing(true).Build();
			// Notification id 2; tapping it opens MainActivity.
			StartForeground(2, notification);
		}

		async void WatchMovements()
		{
			lastMovement = DateTime.Now;
			// The window closes 5 seconds before the snooze would end; a 600-second snooze gives
			// 595 seconds.
			endTime = DateTime.Now + UbersleepApp.SnoozeDuration - TimeSpan.FromSeconds(5);
			bool failed = false;
			await Task.Run(async () =>
			{
				while (DateTime.Now < endTime)
				{
					await TimeSpan.FromSeconds(1);
					// Failure sticks: moving again later does not clear it.
					if (DateTime.Now > lastMovement + maxPauseTime)
						failed = true;
					// For example, 42.7 seconds left truncates to 42, sent as -42 once failed.
					var remaining = (int)(endTime - DateTime.Now).TotalSeconds;
					Countdown(failed ? -remaining : remaining);
					if (!running)
					{
						// An early stop sends -1 and reports neither success nor failure.
						Countdown(-1);
						return;
					}
				}
				if (failed)
				{
					Report.Info("Required movement missed");
					OnFailure();
				}
				else
				{
					Report.Info("Required movement completed");
					Countdown(0);
					OnSuccess();
				}
				StopSelf();
			});
		}

		public void OnSensorChanged(SensorEvent e)
		{
			// The first reading only stores a direction, and previousMagnitude stays 0. The second
			// reading's magnitude change is therefore measured against 0, which usually counts as
			// movement.
			if (previousDirection == null)
				previousDirection = new double[] { e.Values[0], e.Values[1], e.Values[2] };
			else
			{
				var magnitude = Math.Sqrt(e.Values[0] * e.Values[0] + e.Values[1] * e.Values[1] + e.Values[2] * e.Values[2]);
				var magnitudeChange = Math.Abs(magnitude - previousMagnitude);
				var angleChange = Math.Acos((e.Values[0] * previousDirection[0] + e.Values[1] * previousDirection[1] + e.Values[2] * previousDirection[2]) / magnitude / previousMagnitude) * 180 / Math.PI;
				// Movement means the vector length changed by more than 0.5, or its direction
				// turned by more than 5 degrees, since the previous reading.
				if (magnitudeChange > 0.5 || angleChange > 5)
					lastMovement = DateTime.Now;
				previousMagnitude = magnitude;
				previousDirection = new double[] { e.Values[0], e.Values[1], e.Values[2] };
			}
		}

		public void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy) { }

		public override IBinder OnBind(Intent intent)
		{
			// Not bindable; the service is only started.
			return null;
		}
	}
}
