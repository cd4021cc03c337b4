/*
 * Turns Bluetooth off when the bluetooth_checkbox preference allows it, and turns it on again
 * later only if this code turned it off. A stored flag in the "bluetooth" group links the two
 * calls.
 */
using Android.Bluetooth;
using Android.Preferences;
using PerpetualEngine.Storage;

namespace Ubersleep.Droid
{
	public class Bluetooth
	{
		public static void Disable()
		{
			if (!PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).GetBoolean("bluetooth_checkbox", true))
				return;
			if (!BluetoothAdapter.DefaultAdapter.IsEnabled)
				return;
			// The flag is set before disabling, and only when the adapter was on, so Restore never
			// enables an adapter the user had off.
			SimpleStorage.EditGroup("bluetooth").Put("has_been_deactivated", true);
			BluetoothAdapter.DefaultAdapter.Disable();
		}

		public static void Restore()
		{
			if (!PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).GetBoolean("bluetooth_checkbox", true))
				return;
			if (SimpleStorage.EditGroup("bluetooth").Get("has_been_deactivated", false))
				BluetoothAdapter.DefaultAdapter.Enable();
			// Clearing the flag makes a second Restore do nothing.
			SimpleStorage.EditGroup("bluetooth").Put("has_been_deactivated", false);
		}
	}
}
