/*
 * Settings screen loaded from the settings XML resource. While resumed, it listens for
 * shared-preference changes and keeps the snooze duration summary showing the stored value in
 * minutes. An entry of "0" or an empty entry is rejected with a message and reset to "1".
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using Ubersleep.Droid;

namespace Ubersleep.Droid {
	[Activity(Label = "Settings", Theme = "@android:style/Theme.Holo.Light", ParentActivity = typeof(MainActivity), ScreenOrientation = ScreenOrientation.Portrait)]
	[MetaData("android.support.PARENT_ACTIVITY", Value = "com.ubersleepapp.free")]
	public class SettingsActivity : PreferenceActivity, ISharedPreferencesOnSharedPreferenceChangeListener {

		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);
			AddPreferencesFromResource(Resource.Xml.settings);
		}

		protected override void OnResume() {
			base.OnResume();
			// Registered here and removed in OnPause, so changes are handled only while the screen
			// is active. The summary is set from the stored value, default "1", on every resume.
			PreferenceManager.GetDefaultSharedPreferences(this).RegisterOnSharedPreferenceChangeListener(this);
			EditTextPreference durationPreference = FindPreference("snooze_duration") as EditTextPreference;
			durationPreference.Summary = PreferenceManager.GetDefaultSharedPreferences(this).GetString("snooze_duration", "1") + " min";
		}

		protected override void OnPause() {
			PreferenceManager.GetDefaultSharedPreferences(this).UnregisterOnSharedPreferenceChangeListener(this);
			base.OnPause();
		}

		public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key) {
			if (key == "snooze_duration") {
				string snoozeDurationString = sharedPreferences.GetString("snooze_duration", "1");
				EditTextPreference durationPreference = (EditTextPreference)FindPreference("snooze_duration");

				// Only these exact strings are rejected; other values pass through unchanged.
				if (snoozeDurationString.Equals("0") || snoozeDurationString.Equals("")) {
					Msg.Show("Snooze duration cannot be empty or 0. Setting back to default.");
					// Committing fires this listener again for the same key. The value is now "1",
					// so the else branch sets the summary.
					sharedPreferences.Edit().PutString("snooze_duration", "1").Commit();
					durationPreference.Summary = "1 min";
				}
				else {
					durationPreference.Summary = snoozeDurationString + " min";
				}
				Report.Info("Snooze duration set to " + sharedPreferences.GetString("snooze_duration", "1"));
			}
		}
		
	}
}
