/*
 * Schedules one wake-up through the system alarm clock, which sends a broadcast back to this same
 * receiver when it fires. On receipt, the receiver turns the screen on with a wake lock, logs how
 * late the broadcast arrived, and switches the app into its alarm state. Set, Unset and OnReceive
 * share static state: the registered pending intent, the UTC end time and the wake lock. Set first
 * clears the notification, then registers the alarm. Unset cancels the alarm and the notification
 * and releases the wake lock. ReleaseWakeLock is public so other code can end the wake that
 * OnReceive began.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Java.Lang;
using Microsoft.AppCenter.Analytics;

namespace Ubersleep.Droid
{
    [BroadcastReceiver]
    public class Alarm : BroadcastReceiver
    {
        /// <summary>
        /// Kept so that Unset cancels the same intent Set registered. It stays null until Set runs,
        /// and Unset then skips the cancel.
        /// </summary>
        private static PendingIntent timeoutReceiverIntent = null;
        /// <summary>
        /// One fixed id is shared by ShowNotification and CancelNotification, so each new
        /// notification replaces the previous one.
        /// </summary>
        private static int notificationId = 666;
        /// <summary>
        /// Holds default(DateTime) until Set runs. A broadcast received before Set in this process
        /// would therefore count as far more than 30 seconds late.
        /// </summary>
        private static DateTime utcAlarmEnd;
        private static PowerManager.WakeLock wakeLock;
        /// <summary>
        /// Looked up again on each access instead of being cached.
        /// </summary>
        private static AlarmManager alarmManager
        {
            get { return Application.Context.GetSystemService(Context.AlarmService) as AlarmManager; }
        }

        public static void Set(TimeSpan duration, string notification = null)
        {
            CancelNotification();

            // The alarm end is counted in UTC, so a daylight-saving change during the sleep
            // neither shifts the alarm nor the lateness that OnReceive measures.
            utcAlarmEnd = DateTime.UtcNow.Add(duration);
            // The alarm clock API takes wall-clock milliseconds since the Unix epoch.
            DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // For example, a duration of two hours adds 7,200,000 to the current epoch
            // milliseconds.
            long calculatedMillis = (long)(utcAlarmEnd - Jan1st1970).TotalMilliseconds;

            var app = UbersleepApp.Instance;
            Intent timeoutIntent = new Intent(app, typeof(Alarm));
            timeoutIntent.AddFlags(ActivityFlags.NewTask);
            // CancelCurrent cancels any earlier broadcast intent with this request code, so a new
            // Set replaces the old one rather than adding a second.
            timeoutReceiverIntent = PendingIntent.GetBroadcast(app, 23456466, timeoutIntent, PendingIntentFlags.CancelCurrent);
            // The second intent is what the system opens when the user taps its next-alarm
            // indicator. Here it opens MainActivity.
            var info = new AlarmManager.AlarmClockInfo(
                calculatedMillis,
                PendingIntent.GetActivity(app, 2, new Intent(app, typeof(MainActivity)), PendingIntentFlags.CancelCurrent));
            alarmManager.SetAlarmClock(
                info,
                timeoutReceiverIntent);
            Report.Info("next wakeup in " + duration.ToString() + " which means we ring at " + utcAlarmEnd.ToLocalTime().ToString());
            Analytics.TrackEvent("wakeup scheduled", new Dictionary<string, string> { { "duration", duration.ToString() }, { "mode", UbersleepApp.Mode.ToString() } });
            // A null or empty message schedules the alarm with no notification.
            if (!string.IsNullOrEmpty(notification))
            {
                ShowNotification(notification);
            }
        }

        public static void Unset()
        {
            if (alarmManager != null && timeoutReceiverIntent != null)
            {
                alarmManager.Cancel(timeoutReceiverIntent);
            }
            CancelNotification();
            // Releasing here lets a screen that OnReceive turned on go off again.
            ReleaseWakeLock();
            Report.Info("canceling alarm");
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // The wake lock is taken before anything else runs. It stays held until
            // ReleaseWakeLock or Unset is called, or until the next broadcast replaces it.
            AcquireWakeLock(context);
            Report.Info("receiving alarm broadcast at " + DateTime.Now.ToString());

            // The 30-second case is tested first so only the larger delay is reported. For
            // example, with an end of 07:00:00 UTC, receipt at 07:00:20 logs "a bit longer" and
            // receipt at 07:00:40 logs "way longer".
            if (utcAlarmEnd.Add(TimeSpan.FromSeconds(30)) < DateTime.Now.ToUniversalTime())
            {
                Report.Error("Time between alarm and actual receive was way longer than expected");
            }
            else if (utcAlarmEnd.Add(TimeSpan.FromSeconds(5)) < DateTime.Now.ToUniversalTime())
            {
                Report.Error("Time between alarm and actual receive was a bit longer than expected");
            }

            // Setting this state is the only hand-off from the receiver to the rest of the app.
            UbersleepApp.State = UbersleepApp.AppState.Alarm;
        }

        private static void ShowNotification(string message)
        {
            UbersleepApp app = UbersleepApp.Instance;
            Notification notification = new Notification(Resource.Drawable.alarm_notification, message);
            Intent alarmIntent = new Intent(app, typeof(MainActivity));
            // Tapping the notification opens MainActivity.
            PendingIntent pending = PendingIntent.GetActivity(app, 0, alarmIntent, 0);
            notification.SetLatestEventInfo(app, "Ubersleep", message, pending);
            var nm = (NotificationManager)app.GetSystemService(Context.NotificationService);
            nm.Notify(notificationId, notification);
        }
        private static void CancelNotification()
        {
            var nm = (NotificationManager)UbersleepApp.Instance.GetSystemService(Context.NotificationService);
            nm.Cancel(notificationId);
        }
        private static void AcquireWakeLock(Context ctx)
        {
            // Any earlier lock is released before its reference is overwritten, so a repeated
            // broadcast does not leave a lock held that nothing can release.
            if (wakeLock != null)
            {
                wakeLock.Release();
            }
            var powerManager = (PowerManager)ctx.GetSystemService(Context.PowerService);
            // Full keeps the screen bright, AcquireCausesWakeup switches the screen on as soon as
            // the lock is acquired, and OnAfterRelease keeps it on briefly after release.
            wakeLock = powerManager.NewWakeLock(WakeLockFlags.Full | WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease, "Ubersleep");
            Report.Info("activated wakelock");
            wakeLock.Acquire();
        }

        public static void ReleaseWakeLock()
        {
            if (wakeLock != null)
            {
                Report.Info("released wakelock");
                wakeLock.Release();
            }
            // Clearing the field makes a second call a no-op instead of a second Release.
            wakeLock = null;
        }  
    }
}
