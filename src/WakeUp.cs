/*
 * Plays the default alarm ringtone on a loop, with optional fade-in and escalating vibration
 * chosen by preferences read when playback is prepared. A static running flag allows one alarm at
 * a time: constructing while running does nothing, and Stop clears the flag, which also ends the
 * fade and vibration loops on pool threads. In silent testing no player is created, so only the
 * flag changes.
 */
using Android.Media;
using Android.OS;
using Android.Preferences;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Ubersleep.Droid
{
	public class WakeUp
	{
		static MediaPlayer mediaPlayer;
		static bool running = false;

		public WakeUp()
		{
			// The player is static, so Stop on any instance stops the one shared player.
			if (running)
				return;
			running = true;
			if (We.Have.SilentTesting)
				return;
			mediaPlayer = new MediaPlayer();
			mediaPlayer.SetAudioAttributes(new AudioAttributes.Builder()
				.SetUsage(AudioUsageKind.Alarm).SetContentType(AudioContentType.Music).Build());
			try
			{
				mediaPlayer.SetDataSource(UbersleepApp.Instance, RingtoneManager.GetDefaultUri(RingtoneType.Alarm));
				mediaPlayer.Prepared += PlayAudio;
				mediaPlayer.Completion += Release;
				mediaPlayer.Prepare();
				mediaPlayer.Looping = true;
			}
			catch (Exception)
			{
				Msg.Show("Could not find default ringtone. Sorry.");
			}
		}

		public void Stop()
		{
			running = false;
			if (mediaPlayer == null)
				return;
			try
			{
				mediaPlayer.Stop();
			}
			catch (Java.Lang.IllegalStateException) { }
			mediaPlayer.Prepared -= PlayAudio;
			// A looping player never completes, so it is released here.
			mediaPlayer.Release();
		}

		private void PlayAudio(object sender, EventArgs args)
		{
			// With the alarm sound turned off, the player is not started, but fade and vibration
			// still follow.
			if (PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).GetBoolean("play_alarm_checkbox", true))
				mediaPlayer.Start();
			if (PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).GetBoolean("fade_in_checkbox", true))
				FadeIn();
			else {
				mediaPlayer.SetVolume(1f, 1f);
			}
			if (PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).GetBoolean("vibrate_checkbox", true))
				Vibrate();
		}

		private void Release(object sender, EventArgs args)
		{
			mediaPlayer.Release();
			mediaPlayer.Completion -= Release;
		}

		private void FadeIn()
		{
			// max_volume is stored as a string and parsed with invariant culture; values above 1
			// are capped.
			float maxVolume = float.Parse(PreferenceManager.GetDefaultSharedPreferences(UbersleepApp.Instance).GetString("max_volume", "1.0"), CultureInfo.InvariantCulture);
			if (maxVolume > 1f)
				maxVolume = 1f;
			float vol = 0f;
			mediaPlayer.SetVolume(vol, vol);
			Task.Factory.StartNew(() =>
			{
				do
				{
					// Volume rises by a 120th of the maximum each second, reaching it after about
					// two minutes; for example, a maximum of 0.6 adds 0.005 per step.
					vol += maxVolume / 120;
					mediaPlayer.SetVolume(vol, vol);
					Thread.Sleep(1000);

				} while (vol < maxVolume && running);
			});
		}

		private void Vibrate()
		{
			Vibrator vibrator = (Vibrator)UbersleepApp.Instance.GetSystemService(Android.Content.Context.VibratorService);
			Task.Factory.StartNew(() =>
			{
				// The first buzz comes after 10 seconds. Each cycle the gap shrinks by 500 ms and
				// the buzz lengthens by 100 ms until the gap reaches 3000 ms, so buzzes grow from
				// 5 ms to 1405 ms.
				int vibrationDelay = 10000;
				int vibrationDuration = 5;
				while (mediaPlayer != null && running)
				{
					Thread.Sleep(vibrationDelay);
					if (!running)
						return;
					if (vibrator != null)
						vibrator.Vibrate(vibrationDuration);
					if (vibrationDelay > 3000)
					{
						vibrationDelay -= 500;
						vibrationDuration += 100;
					}
				}
			});
		}
	}
}
