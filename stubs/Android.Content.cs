// Stand-in for the Android.Content part of Mono.Android: contexts, intents, broadcast receivers,
// shared preferences (kept as JSON files in the host's data folder) and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Newtonsoft.Json;

namespace Android.Content
{
	public class Context : Java.Lang.Object
	{
		public const string AlarmService = "alarm";
		public const string AudioService = "audio";
		public const string NotificationService = "notification";
		public const string PowerService = "power";
		public const string SensorService = "sensor";
		public const string VibratorService = "vibrator";

		public Resources Resources => Host.Current.Resources;
		public string PackageName => Host.Current.PackageName;

		public Java.Lang.Object GetSystemService(string name) => Host.Current.SystemServices.GetValueOrDefault(name);
		public string GetString(int resId) => Resources.GetString(resId);
		/// <summary>
		/// The mode is ignored in this stub, and the file is chosen by name alone.
		/// </summary>
		public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Host.Current.Prefs(name);

		public void StartActivity(Intent intent) => Host.Current.Post(() => Host.Current.Launch(intent));
		public void SendBroadcast(Intent intent) => Host.Current.Post(() => Host.Current.Deliver(intent));
		public void StartForegroundService(Intent service) => Host.Current.Post(() => Host.Current.StartService(service));

		public bool StopService(Intent service)
		{
			Host.Current.Post(() => Host.Current.StopService(service.Component));
			return Host.Current.Services.ContainsKey(service.Component);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[Flags]
	public enum ActivityFlags { NewTask = 0x10000000 }

	public enum FileCreationMode { Private = 0 }

	public class Intent : Java.Lang.Object
	{
		public const string ActionCloseSystemDialogs = "android.intent.action.CLOSE_SYSTEM_DIALOGS";

		internal readonly Type Component;

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public string Action { get; }

		/// <summary>
		/// Flags are dropped in this stub, while Android keeps them on the intent.
		/// </summary>
		public Intent AddFlags(ActivityFlags flags) => this;
	}

	public interface ISharedPreferencesOnSharedPreferenceChangeListener
	{
		void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutString(string key, string value);
		ISharedPreferencesEditor PutBoolean(string key, bool value);
		bool Commit();
	}

	public interface ISharedPreferences
	{
		string GetString(string key, string defValue);
		bool GetBoolean(string key, bool defValue);
		ISharedPreferencesEditor Edit();
		void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
		void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
	}

	/// <summary>A preferences file: Commit writes it and tells the listeners of each key whose value changed.</summary>
	internal class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
		readonly string file;
		readonly Dictionary<string, object> values;
		readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

		internal SharedPreferences(string file)
		{
			this.file = file;
			values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file), settings) : new Dictionary<string, object>();
		}

		internal object Stored(string key)
		{
			lock (values)
				return values.GetValueOrDefault(key);
		}

		public string GetString(string key, string defValue) => (string)Stored(key) ?? defValue;
		public bool GetBoolean(string key, bool defValue) => (bool?)Stored(key) ?? defValue;
		public ISharedPreferencesEditor Edit() => new Editor(this);
		/// <summary>
		/// Listeners are held strongly in a list here, so registering one twice calls it twice.
		/// Android holds them weakly and calls each once.
		/// </summary>
		public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => listeners.Add(listener);
		public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) => listeners.Remove(listener);

		class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences prefs;
			readonly Dictionary<string, object> changes = new Dictionary<string, object>();

			public Editor(SharedPreferences prefs)
			{
				this.prefs = prefs;
			}

			public ISharedPreferencesEditor PutString(string key, string value) { changes[key] = value; return this; }
			public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes[key] = value; return this; }

			public bool Commit()
			{
				List<string> changed;
				lock (prefs.values)
				{
					changed = changes.Where(c => !Equals(prefs.values.GetValueOrDefault(c.Key), c.Value)).Select(c => c.Key).ToList();
					foreach (var change in changes)
						prefs.values[change.Key] = change.Value;
					File.WriteAllText(prefs.file, JsonConvert.SerializeObject(prefs.values));
				}
				// Listeners run on the committing thread in this stub. Android calls them on the
				// main thread.
				foreach (var key in changed)
					foreach (var listener in prefs.listeners.ToList())
						listener.OnSharedPreferenceChanged(prefs, key);
				// Always true here, because a failed write throws from File.WriteAllText.
				// Android's Commit returns false instead.
				return true;
			}
		}
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode { SingleInstance = 3 }

	public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.Content.Res
{
	public class AssetManager : Java.Lang.Object
	{
		internal readonly string Folder;

		internal AssetManager(string folder)
		{
			Folder = folder;
		}
	}

	/// <summary>Looks names up in the app's Resource class and values in Resources/values/*.xml.</summary>
	public class Resources : Java.Lang.Object
	{
		internal Resources(AssetManager assets)
		{
			Assets = assets;
		}

		public AssetManager Assets { get; }
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

		public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(unchecked((int)Convert.ToUInt32(Value("color", "Color", id).TrimStart('#').PadLeft(8, 'F'), 16)));
		public string GetString(int id) => Value("string", "String", id);
		/// <summary>
		/// The package argument is ignored in this stub.
		/// </summary>
		public int GetIdentifier(string name, string defType, string defPackage) => Host.Current.IdOf(char.ToUpperInvariant(defType[0]) + defType.Substring(1), name);

		static string Value(string tag, string kind, int id) => Host.Current.Values.GetValueOrDefault(tag + "/" + Host.Current.NameOf(kind, id))
			?? throw new NotFoundException($"no {tag} value for 0x{id:x}");

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}
