/*
 * Puts the ringer into silent mode and saves the previous mode in the "app" storage group so
 * Disable can restore it. Both steps need Do Not Disturb access. Without it, the system settings
 * screen is opened and the ringer is left unchanged.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Preferences;
using PerpetualEngine.Storage;

namespace Ubersleep.Droid
{
    class SilentMode
    {
        public static void Enable()
        {
            // The preference counts as on when it has never been set.
            if (PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).GetBoolean("silentmode_checkbox", true))
            {
                if (EnsureDoNotDisturbPermission())
                {
                    SimpleStorage.EditGroup("app").Put("ringerMode", audioManager.RingerMode);
                    audioManager.RingerMode = RingerMode.Silent;
                }
            }
        }

        public static void Disable()
        {
            // The ringer is restored only while it is still silent, so a mode the user picked in
            // the meantime is kept.
            if(audioManager.RingerMode == RingerMode.Silent && EnsureDoNotDisturbPermission()){
                audioManager.RingerMode = SimpleStorage.EditGroup("app").Get<Android.Media.RingerMode>("ringerMode");
            }
        }

        static bool EnsureDoNotDisturbPermission()
        {
            var nm = NotificationManager.FromContext(Application.Context);
            if (nm.IsNotificationPolicyAccessGranted)
            {
                return true;
            }
            var context = MainActivity.Instance ?? Application.Context;
            context.StartActivity(new Intent("android.settings.NOTIFICATION_POLICY_ACCESS_SETTINGS").AddFlags(ActivityFlags.NewTask));
            // Opening the settings screen does not grant access by itself. The ringer change goes
            // ahead only if access is already granted when this second check runs.
            return nm.IsNotificationPolicyAccessGranted;
        }

        static AudioManager audioManager
        {
            get { return AudioManager.FromContext(Application.Context); }
        }
    }
}
