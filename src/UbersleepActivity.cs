/*
 * Records in a static flag whether an instance is in the foreground, setting it in OnResume and
 * clearing it in OnPause.
 */
using Android.App;

namespace Ubersleep.Droid
{
    [Activity(Label = "UbersleepActivity")]
    public class UbersleepActivity : Activity
    {
        /// <summary>
        /// Shared by all instances, so the most recent resume or pause decides its value.
        /// </summary>
        public static bool Visible = false;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Visible = true;
        }

        protected override void OnPause()
        {
            Visible = false;
            base.OnPause();
        }
    }

}
