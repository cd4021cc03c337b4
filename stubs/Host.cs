// Stand-in for an Android device running one app; not a Mono.Android type. It plays the platform's
// part: one main thread for everything the platform calls, the activity stack, services, resources
// read from the app's Resources/ folder, the device's state, input, and a text picture of the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Hardware;
using Android.Media;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
	public class Host
	{
		static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

		public static Host Current { get; private set; }

		internal readonly string DataFolder, ResourceFolder, PackageName;
		internal readonly Type ResourceType;
		internal readonly Resources Resources;
		internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
		internal readonly List<Activity> Activities = new List<Activity>();
		internal readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
		internal readonly Dictionary<string, SharedPreferences> Preferences = new Dictionary<string, SharedPreferences>();
		internal readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification>();
		internal readonly List<string> Toasts = new List<string>();
		internal readonly List<MediaPlayer> Players = new List<MediaPlayer>();
		internal readonly List<ISensorEventListener> SensorListeners = new List<ISensorEventListener>();
		internal readonly AlarmManager AlarmManager = new AlarmManager();
		internal readonly NotificationManager NotificationManager = new NotificationManager();
		internal readonly AudioManager AudioManager = new AudioManager();
		internal readonly BluetoothAdapter BluetoothAdapter = new BluetoothAdapter();
		internal readonly Dictionary<string, Java.Lang.Object> SystemServices;
		internal RingerMode Ringer = RingerMode.Normal;
		internal bool BluetoothOn = true;
		internal int Vibrations, WakeLocks;

		/// <summary>Exceptions thrown by platform calls on the main thread; on a phone each would end the app.</summary>
		public readonly List<Exception> Errors = new List<Exception>();
		int errorsShown;
		Application app;
		Thread main;
		bool stopping;
		long sequence;
		int startId;
		readonly List<Item> queue = new List<Item>();

		internal class Item
		{
			public DateTime Due;
			public long Sequence;
			public Action Action;
			public volatile bool Cancelled;
		}

		Host(Type appType, string dataFolder)
		{
			DataFolder = Path.GetFullPath(dataFolder);
			Directory.CreateDirectory(Path.Combine(DataFolder, "shared_prefs"));
			var appFolder = Path.GetDirectoryName(appType.Assembly.Location);
			ResourceFolder = Path.Combine(appFolder, "Resources");
			ResourceType = appType.Assembly.GetType(appType.Namespace + ".Resource");
			var manifest = Path.Combine(appFolder, "Properties", "AndroidManifest.xml");
			PackageName = File.Exists(manifest) ? (string)XDocument.Load(manifest).Root.Attribute("package") : appType.Namespace.ToLowerInvariant();
			Resources = new Resources(new AssetManager(Path.Combine(appFolder, "Assets")));
			foreach (var file in Directory.GetFiles(Path.Combine(ResourceFolder, "values"), "*.xml"))
				foreach (var e in XDocument.Load(file).Root.Elements())
					Values[e.Name.LocalName + "/" + (string)e.Attribute("name")] = e.Value;
			SystemServices = new Dictionary<string, Java.Lang.Object>
			{
				[Context.AlarmService] = AlarmManager,
				[Context.NotificationService] = NotificationManager,
				[Context.AudioService] = AudioManager,
				[Context.PowerService] = new PowerManager(),
				[Context.VibratorService] = new Vibrator(),
				[Context.SensorService] = new SensorManager(),
			};
		}

		/// <summary>
		/// Switches the device on with the app: creates its Application, then starts the activity marked
		/// MainLauncher. Shared preferences are kept in files in dataFolder.
		/// </summary>
		public static Host Start(Type appType, string dataFolder)
		{
			var host = Current = new Host(appType, dataFolder);
			host.main = new Thread(host.Loop) { IsBackground = true, Name = "main" };
			host.main.Start();
			host.Run(() =>
			{
				host.app = (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
				Application.Context = host.app;
				host.app.OnCreate();
				host.Launch(new Intent(host.app, appType.Assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));
			});
			return host;
		}

		/// <summary>Switches the device off: the app in front is paused, its services stop, the main thread ends.</summary>
		public void Stop()
		{
			Run(() =>
			{
				if (Foreground?.Resumed == true)
					Foreground.Pause();
				foreach (var type in Services.Keys.ToList())
					StopService(type);
			});
			lock (queue)
			{
				stopping = true;
				Monitor.PulseAll(queue);
			}
			main.Join();
		}

		internal Activity Foreground => Activities.LastOrDefault();

		internal Item Post(Action action, double delayMilliseconds = 0)
		{
			var item = new Item { Due = DateTime.Now.AddMilliseconds(Math.Max(0, delayMilliseconds)), Action = action };
			lock (queue)
			{
				item.Sequence = sequence++;
				queue.Add(item);
				Monitor.PulseAll(queue);
			}
			return item;
		}

		/// <summary>Runs the action at once on the main thread, else posts it there.</summary>
		internal void OnMain(Action action)
		{
			if (Thread.CurrentThread == main)
				action();
			else
				Post(action);
		}

		void Loop()
		{
			while (true)
			{
				Item next;
				lock (queue)
				{
					while (true)
					{
						if (stopping)
							return;
						queue.RemoveAll(i => i.Cancelled);
						next = queue.OrderBy(i => i.Due).ThenBy(i => i.Sequence).FirstOrDefault();
						if (next == null)
							Monitor.Wait(queue);
						else if (next.Due > DateTime.Now)
							Monitor.Wait(queue, next.Due - DateTime.Now);
						else
							break;
					}
					queue.Remove(next);
				}
				try
				{
					next.Action();
				}
				catch (Exception e)
				{
					lock (Errors)
						Errors.Add(e);
					Console.Error.WriteLine("crash: " + e);
				}
			}
		}

		/// <summary>Runs the action on the main thread, then waits until the work it caused is done.</summary>
		public void Run(Action action)
		{
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try { action(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				});
				done.Wait();
			}
			if (error != null)
				ExceptionDispatchInfo.Throw(error);
			while (true)
			{
				using (var done = new ManualResetEventSlim())
				{
					Post(done.Set);
					done.Wait();
				}
				lock (queue)
					if (!queue.Any(i => !i.Cancelled && i.Due <= DateTime.Now))
						return;
			}
		}

		/// <summary>Lets time pass: alarms, timers and services run meanwhile.</summary>
		public void Wait(double seconds)
		{
			Thread.Sleep(TimeSpan.FromSeconds(seconds));
			Run(() => { });
		}

		internal void Launch(Intent intent)
		{
			// Implicit intents are dropped here, whereas Android would resolve them through the
			// manifest's intent filters.
			if (intent.Component == null)
				return;
			var top = Foreground;
			// Only SingleInstance reuses an activity, by moving it to the top of the one stack. On
			// Android, SingleTop and SingleTask can reuse one too, and a reused activity would get
			// OnNewIntent, which is not called here.
			var existing = intent.Component.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleInstance
				? Activities.Find(a => a.GetType() == intent.Component) : null;
			if (existing != null && existing == top)
				return;
			// The covered activity is only paused, whereas Android would also stop it once it is
			// hidden.
			if (top?.Resumed == true)
				top.Pause();
			if (existing != null)
			{
				Activities.Remove(existing);
				Activities.Add(existing);
			}
			else
			{
				existing = (Activity)Activator.CreateInstance(intent.Component);
				Activities.Add(existing);
				existing.Create();
			}
			if (existing == Foreground)
				existing.Resume();
		}

		internal void Finish(Activity activity)
		{
			if (!Activities.Contains(activity))
				return;
			bool wasInFront = activity == Foreground;
			if (activity.Resumed)
				activity.Pause();
			Activities.Remove(activity);
			activity.Destroy();
			if (wasInFront && Foreground != null && !Foreground.Resumed)
				Foreground.Resume();
		}

		/// <summary>Delivers an intent to the broadcast receiver class that it names.</summary>
		internal void Deliver(Intent intent)
		{
			// Only explicit broadcasts reach a receiver, whereas Android would also match implicit
			// ones against registered filters.
			if (intent.Component != null)
				((BroadcastReceiver)Activator.CreateInstance(intent.Component)).OnReceive(app, intent);
		}

		internal void StartService(Intent intent)
		{
			if (!Services.TryGetValue(intent.Component, out var service))
			{
				Services[intent.Component] = service = (Service)Activator.CreateInstance(intent.Component);
				service.OnCreate();
			}
			service.OnStart(intent, ++startId);
		}

		internal void StopService(Type type)
		{
			if (!Services.Remove(type, out var service))
				return;
			service.OnDestroy();
			if (service.ForegroundId is int id)
				lock (Notifications)
					Notifications.Remove(id);
		}

		internal SharedPreferences Prefs(string name)
		{
			lock (Preferences)
			{
				if (!Preferences.TryGetValue(name, out var prefs))
					Preferences[name] = prefs = new SharedPreferences(Path.Combine(DataFolder, "shared_prefs", name + ".json"));
				return prefs;
			}
		}

		internal int IdOf(string kind, string name) => (int?)ResourceType.GetNestedType(kind)?.GetField(name)?.GetValue(null) ?? 0;

		internal string NameOf(string kind, int id) => ResourceType.GetNestedType(kind)?.GetFields().FirstOrDefault(f => f.IsLiteral && (int)f.GetValue(null) == id)?.Name
			?? throw new Resources.NotFoundException($"no {kind} resource 0x{id:x}");

		XElement Xml(string kind, int id) => XDocument.Load(Path.Combine(ResourceFolder, kind.ToLowerInvariant(), NameOf(kind, id) + ".xml")).Root;

		internal View Inflate(int layout, Context context) => Build(Xml("Layout", layout), context);

		View Build(XElement element, Context context)
		{
			var name = element.Name.LocalName;
			var type = name.Contains('.')
				? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetTypes().FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase))).First(t => t != null)
				: typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name);
			var view = (View)Activator.CreateInstance(type, context, new AttributeSet());
			// Only the id, text and visibility attributes are read, and sizes, styles and the rest
			// are ignored. A text such as @string/name is set as it stands, where LayoutInflater
			// would look the string up.
			var id = (string)element.Attribute(android + "id");
			if (id != null)
				view.Id = IdOf("Id", id.Substring(id.IndexOf('/') + 1));
			if (view is TextView text && element.Attribute(android + "text") is XAttribute value)
				text.Text = value.Value;
			var visibility = (string)element.Attribute(android + "visibility");
			if (visibility != null)
				view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			foreach (var child in element.Elements())
				((ViewGroup)view).AddView(Build(child, context));
			return view;
		}

		internal IEnumerable<Preference> ReadPreferences(int xml) => Xml("Xml", xml).Descendants().Where(e => e.Attribute(android + "key") != null).Select(e =>
		{
			// Only EditTextPreference and CheckBoxPreference are told apart, and every other keyed
			// element, ListPreference included, becomes a plain Preference.
			var preference = e.Name.LocalName == "EditTextPreference" ? new EditTextPreference() : new Preference();
			preference.Key = (string)e.Attribute(android + "key");
			preference.Default = (string)e.Attribute(android + "defaultValue");
			preference.IsCheckBox = e.Name.LocalName == "CheckBoxPreference";
			return preference;
		});

		/// <summary>Clicks the view with that id name on the screen in front; returns what went wrong, if anything.</summary>
		public string Click(string idName)
		{
			string error = null;
			Run(() =>
			{
				int id = IdOf("Id", idName);
				var view = id == 0 ? null : Foreground?.FindViewById(id);
				if (view == null)
					error = $"no view {idName} on this screen";
				else if (!view.Shown)
					error = $"{idName} is not shown";
				else
					view.PerformClick();
			});
			return error;
		}

		/// <summary>Presses (down) or releases (up) a finger on the screen in front.</summary>
		public void Touch(bool down) => Run(() => Send(new MotionEvent(down ? MotionEventActions.Down : MotionEventActions.Up, 300, 600, Environment.TickCount64)));

		/// <summary>A fling across the screen, or a short tap in place.</summary>
		public void Gesture(bool swipe) => Run(() =>
		{
			long now = Environment.TickCount64;
			Send(new MotionEvent(MotionEventActions.Down, swipe ? 100 : 300, 600, now));
			Send(new MotionEvent(MotionEventActions.Up, swipe ? 900 : 300, 600, now + 100));
		});

		void Send(MotionEvent e)
		{
			var top = Foreground;
			if (top != null && top.Content?.DispatchTouch(e) != true)
				top.OnTouchEvent(e);
		}

		/// <summary>An accelerometer reading, sent to every registered listener.</summary>
		public void Sensor(float x, float y, float z) => Run(() =>
		{
			foreach (var listener in SensorListeners.ToList())
				listener.OnSensorChanged(new SensorEvent(x, y, z));
		});

		/// <summary>Sets a preference on the settings screen in front, as a user would.</summary>
		public string Pref(string key, string value)
		{
			string error = null;
			Run(() =>
			{
				// The value is written straight to the default shared preferences, so a
				// preference's own change listener, which Android's settings screen would ask
				// first, is never called.
				var preference = (Foreground as PreferenceActivity)?.FindPreference(key);
				if (preference == null)
					error = $"no preference {key} on this screen";
				else if (preference.IsCheckBox)
					PreferenceManager.GetDefaultSharedPreferences(app).Edit().PutBoolean(key, value == "true").Commit();
				else
					PreferenceManager.GetDefaultSharedPreferences(app).Edit().PutString(key, value).Commit();
			});
			return error;
		}

		/// <summary>The Back key.</summary>
		public void Back() => Run(() => Foreground?.OnBackPressed());

		/// <summary>A text picture of the screen in front and of the device's state.</summary>
		public string Screen()
		{
			var text = new StringBuilder();
			Run(() =>
			{
				var top = Foreground;
				text.AppendLine("== " + (top?.GetType().Name ?? "no activity in front") + " ==");
				if (top is PreferenceActivity settings)
				{
					var prefs = PreferenceManager.GetDefaultSharedPreferences(app) as SharedPreferences;
					foreach (var p in settings.Preferences)
						text.AppendLine($"{p.Key}: {p.Summary} = {(prefs.Stored(p.Key) is object v ? (v is bool b ? (b ? "true" : "false") : v) : "(default) " + p.Default)}");
				}
				else if (top?.Content != null)
					Picture(top.Content, 0, text);
				var status = new List<string>();
				lock (AlarmManager.Alarms)
					if (AlarmManager.Alarms.Count > 0)
						status.Add("alarm at " + DateTimeOffset.FromUnixTimeMilliseconds(AlarmManager.Alarms.Min(a => a.Info.TriggerTime)).LocalDateTime.ToString("HH:mm:ss"));
				lock (Players)
					status.AddRange(Players.Where(p => p.IsPlaying).Select(p => $"ringtone playing at volume {p.Volume:0.00}"));
				if (Vibrations > 0)
					status.Add($"vibrated {Vibrations}x");
				Vibrations = 0;
				status.Add("ringer " + Ringer);
				status.Add("bluetooth " + (BluetoothOn ? "on" : "off"));
				if (WakeLocks > 0)
					status.Add("wake lock held");
				text.AppendLine("-- " + string.Join(" | ", status));
				lock (Notifications)
					foreach (var n in Notifications)
						text.AppendLine($"-- notification {n.Key}: {n.Value.Text}");
				lock (Toasts)
				{
					foreach (var toast in Toasts)
						text.AppendLine("-- toast: " + toast);
					Toasts.Clear();
				}
				lock (Errors)
				{
					foreach (var e in Errors.Skip(errorsShown))
						text.AppendLine("-- crash: " + e.Message);
					errorsShown = Errors.Count;
				}
			});
			return text.ToString();
		}

		void Picture(View view, int depth, StringBuilder text)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			var name = (view.Id != 0 ? NameOf("Id", view.Id) : view.GetType().Name) + (view.Background is Color color ? $" [{color}]" : "");
			var indent = new string(' ', 2 * depth);
			if (view is ViewGroup group)
			{
				var shown = group.Children.Where(c => c.Visibility == ViewStates.Visible).ToList();
				if (view.Id == 0)
					shown.ForEach(c => Picture(c, depth, text));
				else if (shown.All(c => !(c is ViewGroup)))
					text.AppendLine(indent + name + ": " + string.Join(" ", shown.Select(Drawn).Where(s => s != "")));
				else
				{
					text.AppendLine(indent + name);
					shown.ForEach(c => Picture(c, depth + 1, text));
				}
			}
			else if (view.Id != 0 || Drawn(view) != "")
				text.AppendLine(indent + name + ": " + Drawn(view));
		}

		static string Drawn(View view)
		{
			var canvas = new Canvas();
			view.Draw(canvas);
			return string.Join(" ", canvas.Drawn);
		}
	}
}
