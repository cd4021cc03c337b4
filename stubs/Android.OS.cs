// Stand-in for the Android.OS, Android.Hardware, Android.Media, Android.Bluetooth, Android.Net and
// Android.Preferences parts of Mono.Android. Devices hold plain state in the Host: no sound, no
// vibration, no radio; the accelerometer reads what the host sends.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}

	public interface IBinder
	{
	}

	/// <summary>Posts to the main thread.</summary>
	public class Handler : Java.Lang.Object
	{
		public bool Post(Action action)
		{
			Host.Current.Post(action);
			return true;
		}
	}

	public class Vibrator : Java.Lang.Object
	{
		/// <summary>
		/// Vibrate only counts calls in the host, and the duration is ignored.
		/// </summary>
		public void Vibrate(long milliseconds) => Host.Current.Vibrations++;
	}

	[Flags]
	public enum WakeLockFlags { Full = 26, AcquireCausesWakeup = 0x10000000, OnAfterRelease = 0x20000000 }

	public class PowerManager : Java.Lang.Object
	{
		public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock();

		public class WakeLock : Java.Lang.Object
		{
			readonly Host host = Host.Current;
			bool held;

			/// <summary>
			/// Android wake locks are reference counted by default. Here, acquiring twice counts
			/// once, and a single Release frees the lock.
			/// </summary>
			public void Acquire()
			{
				if (!held)
					host.WakeLocks++;
				held = true;
			}

			public void Release()
			{
				if (held)
					host.WakeLocks--;
				held = false;
			}
		}
	}
}

namespace Android.Hardware
{
	public enum SensorType { Accelerometer = 1 }

	public enum SensorDelay { Normal = 3 }

	public enum SensorStatus { }

	public class Sensor : Java.Lang.Object
	{
	}

	public class SensorEvent : Java.Lang.Object
	{
		internal SensorEvent(params float[] values)
		{
			Values = values;
		}

		public IList<float> Values { get; }
	}

	public interface ISensorEventListener
	{
		void OnSensorChanged(SensorEvent e);
		void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
	}

	public class SensorManager : Java.Lang.Object
	{
		/// <summary>
		/// Always gives a sensor here. Android returns null when the device has none.
		/// </summary>
		public Sensor GetDefaultSensor(SensorType type) => new Sensor();

		public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
		{
			lock (Host.Current.SensorListeners)
				Host.Current.SensorListeners.Add(listener);
			return true;
		}

		public void UnregisterListener(ISensorEventListener listener)
		{
			lock (Host.Current.SensorListeners)
				Host.Current.SensorListeners.RemoveAll(l => l == listener);
		}
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
	}
}

namespace Android.Media
{
	public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }

	public enum AudioUsageKind { Alarm = 4 }

	public enum AudioContentType { Music = 2 }

	public enum RingtoneType { Alarm = 4 }

	public class AudioManager : Java.Lang.Object
	{
		public static AudioManager FromContext(Context context) => Host.Current.AudioManager;

		public RingerMode RingerMode
		{
			get => Host.Current.Ringer;
			set => Host.Current.Ringer = value;
		}
	}

	public class RingtoneManager : Java.Lang.Object
	{
		public static Android.Net.Uri GetDefaultUri(RingtoneType type) => new Android.Net.Uri();
	}

	public class AudioAttributes : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			public Builder SetUsage(AudioUsageKind usage) => this;
			public Builder SetContentType(AudioContentType contentType) => this;
			public AudioAttributes Build() => new AudioAttributes();
		}
	}

	/// <summary>Plays nothing: holds whether it plays and at what volume, for the host's screen.</summary>
	public class MediaPlayer : Java.Lang.Object
	{
		internal float Volume = 1;

		public MediaPlayer()
		{
			lock (Host.Current.Players)
				Host.Current.Players.Add(this);
		}

		public event EventHandler Prepared;
		/// <summary>
		/// Never raised in this stub, as nothing plays to its end.
		/// </summary>
		public event EventHandler Completion;

		public bool IsPlaying { get; private set; }
		public bool Looping { get; set; }

		public void SetAudioAttributes(AudioAttributes attributes) { }
		public void SetDataSource(Context context, Android.Net.Uri uri) { }
		public void Prepare() => Prepared?.Invoke(this, EventArgs.Empty);
		public void Start() => IsPlaying = true;
		public void Stop() => IsPlaying = false;
		/// <summary>
		/// Only the left volume is kept in this stub.
		/// </summary>
		public void SetVolume(float leftVolume, float rightVolume) => Volume = leftVolume;

		public void Release()
		{
			IsPlaying = false;
			lock (Host.Current.Players)
				Host.Current.Players.Remove(this);
		}
	}
}

namespace Android.Bluetooth
{
	public class BluetoothAdapter : Java.Lang.Object
	{
		public static BluetoothAdapter DefaultAdapter => Host.Current.BluetoothAdapter;

		public bool IsEnabled => Host.Current.BluetoothOn;
		public bool Enable() => Host.Current.BluetoothOn = true;
		public bool Disable() => !(Host.Current.BluetoothOn = false);
	}
}

namespace Android.Preferences
{
	public class PreferenceManager : Java.Lang.Object
	{
		public static ISharedPreferences GetDefaultSharedPreferences(Context context) => context.GetSharedPreferences(context.PackageName + "_preferences", FileCreationMode.Private);
	}

	public class Preference : Java.Lang.Object
	{
		internal string Default;
		internal bool IsCheckBox;

		public string Key { get; internal set; }
		public string Summary { get; set; }
	}

	public class EditTextPreference : Preference
	{
	}

	/// <summary>Reads Resources/xml/NAME.xml into preferences; values set on them go to the default shared preferences.</summary>
	public class PreferenceActivity : Activity
	{
		internal readonly List<Preference> Preferences = new List<Preference>();

		public void AddPreferencesFromResource(int preferencesResId) => Preferences.AddRange(Host.Current.ReadPreferences(preferencesResId));
		public Preference FindPreference(string key) => Preferences.FirstOrDefault(p => p.Key == key);
	}
}
