// Stand-in for the Android.App part of Mono.Android: activities, the application, services, alarms,
// notifications and pending intents, with the members the app calls; the Host does the platform's work.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public string Label { get; set; }
		public string Theme { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public Type ParentActivity { get; set; }
		public bool NoHistory { get; set; }
		public bool ExcludeFromRecents { get; set; }
		public bool ShowForAllUsers { get; set; }
		public bool ShowWhenLocked { get; set; }
		public bool TurnScreenOn { get; set; }
		public bool ResizeableActivity { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute(string name) { }
		public string Value { get; set; }
	}

	public class AlertDialog : Java.Lang.Object
	{
	}

	public class Application : Context
	{
		protected Application(IntPtr javaReference, JniHandleOwnership transfer) { }

		public static Context Context { get; internal set; }

		public virtual void OnCreate() { }
	}

	public class Activity : Context
	{
		internal View Content;
		internal bool Resumed;

		public Window Window { get; }
		public LayoutInflater LayoutInflater => new LayoutInflater(this);

		public Activity()
		{
			Window = new Window(new View(this));
		}

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnDestroy() { }
		public virtual bool OnTouchEvent(MotionEvent e) => false;
		public virtual void OnBackPressed() => Finish();

		public void SetContentView(int layoutResID) => Content = Host.Current.Inflate(layoutResID, this);
		public View FindViewById(int id) => Content?.FindViewById(id);
		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
		public void RunOnUiThread(Action action) => Host.Current.OnMain(action);
		public void Finish() => Host.Current.Post(() => Host.Current.Finish(this));

		internal void Create() => OnCreate(null);
		internal void Resume() { Resumed = true; OnResume(); }
		internal void Pause() { Resumed = false; OnPause(); }
		internal void Destroy() => OnDestroy();
	}

	public abstract class Service : Context
	{
		internal int? ForegroundId;

		public virtual void OnCreate() { }
		public virtual void OnStart(Intent intent, int startId) { }
		public virtual void OnDestroy() { }
		public abstract IBinder OnBind(Intent intent);

		public void StartForeground(int id, Notification notification)
		{
			ForegroundId = id;
			NotificationManager.FromContext(this).Notify(id, notification);
		}

		public void StopSelf() => Host.Current.Post(() => Host.Current.StopService(GetType()));
	}

	[Flags]
	public enum PendingIntentFlags { CancelCurrent = 0x10000000 }

	/// <summary>Equal when of the same kind, request code and target class, as Android matches them.</summary>
	public class PendingIntent : Java.Lang.Object
	{
		readonly bool broadcast;
		readonly int requestCode;
		readonly Intent intent;

		PendingIntent(bool broadcast, int requestCode, Intent intent)
		{
			this.broadcast = broadcast;
			this.requestCode = requestCode;
			this.intent = intent;
		}

		/// <summary>
		/// Both factories ignore the flags in this stub. On Android, CancelCurrent cancels an
		/// earlier equal pending intent; here it does not.
		/// </summary>
		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(true, requestCode, intent);
		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(false, requestCode, intent);

		internal void Send()
		{
			if (broadcast)
				Host.Current.Deliver(intent);
			else
				Host.Current.Launch(intent);
		}

		/// <summary>
		/// Only the component class is compared here. Android also compares action, data and
		/// categories, so in this stub two action-only intents of the same kind and request code
		/// are equal.
		/// </summary>
		public override bool Equals(object obj) => obj is PendingIntent p && p.broadcast == broadcast && p.requestCode == requestCode && p.intent.Component == intent.Component;
		public override int GetHashCode() => requestCode;
	}

	public class AlarmManager : Java.Lang.Object
	{
		internal readonly List<(AlarmClockInfo Info, PendingIntent Operation, Host.Item Item)> Alarms = new List<(AlarmClockInfo, PendingIntent, Host.Item)>();

		/// <summary>Replaces an alarm with an equal operation; at the trigger time the operation is sent on the main thread.</summary>
		public void SetAlarmClock(AlarmClockInfo info, PendingIntent operation)
		{
			lock (Alarms)
			{
				Cancel(operation);
				Host.Item item = null;
				item = Host.Current.Post(() =>
				{
					lock (Alarms)
						Alarms.RemoveAll(a => a.Item == item);
					operation.Send();
				}, info.TriggerTime - DateTimeOffset.Now.ToUnixTimeMilliseconds());
				Alarms.Add((info, operation, item));
			}
		}

		public void Cancel(PendingIntent operation)
		{
			lock (Alarms)
			{
				foreach (var alarm in Alarms.FindAll(a => a.Operation.Equals(operation)))
					alarm.Item.Cancelled = true;
				Alarms.RemoveAll(a => a.Operation.Equals(operation));
			}
		}

		public class AlarmClockInfo : Java.Lang.Object
		{
			/// <summary>
			/// The show intent is dropped in this stub.
			/// </summary>
			public AlarmClockInfo(long triggerTime, PendingIntent showIntent)
			{
				TriggerTime = triggerTime;
			}

			public long TriggerTime { get; }
		}
	}

	public class Notification : Java.Lang.Object
	{
		internal string Text;

		public Notification(int icon, string tickerText)
		{
			Text = tickerText;
		}

		public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			Text = contentText;
		}

		public class Builder : Java.Lang.Object
		{
			readonly Notification notification = new Notification(0, null);

			public Builder(Context context, string channelId) { }

			/// <summary>
			/// Only the content text reaches the built notification in this stub. Title, icon,
			/// content intent and ongoing are ignored.
			/// </summary>
			public Builder SetContentTitle(string title) => this;
			public Builder SetContentText(string text) { notification.Text = text; return this; }
			public Builder SetSmallIcon(int icon) => this;
			public Builder SetContentIntent(PendingIntent intent) => this;
			public Builder SetOngoing(bool ongoing) => this;
			public Notification Build() => notification;
		}
	}

	public enum NotificationImportance { High = 4 }

	public class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel(string id, string name, NotificationImportance importance) { }
	}

	public class NotificationManager : Java.Lang.Object
	{
		public static NotificationManager FromContext(Context context) => Host.Current.NotificationManager;

		/// <summary>
		/// Always true in this stub. Android reports whether the user granted access.
		/// </summary>
		public bool IsNotificationPolicyAccessGranted => true;

		/// <summary>
		/// Does nothing in this stub: channels and their importance are not kept.
		/// </summary>
		public void CreateNotificationChannel(NotificationChannel channel) { }

		public void Notify(int id, Notification notification)
		{
			lock (Host.Current.Notifications)
				Host.Current.Notifications[id] = notification;
		}

		public void Cancel(int id)
		{
			lock (Host.Current.Notifications)
				Host.Current.Notifications.Remove(id);
		}
	}
}
