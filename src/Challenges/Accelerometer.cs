/*
 * Registers for accelerometer readings at normal rate as soon as it is constructed. Each reading
 * is forwarded to SensorChanged until Stop unregisters it.
 */
using Android.Hardware;
using System;

namespace Ubersleep.Droid.Challenges
{
	public class Accelerometer : Java.Lang.Object, ISensorEventListener
	{
		SensorManager sensorManager;
		/// <summary>
		/// Starts as a no-op, so readings that arrive before a subscriber is attached are dropped
		/// without a null check.
		/// </summary>
		public Action<SensorEvent> SensorChanged = e => { };

		public Accelerometer()
		{
			sensorManager = (SensorManager)UbersleepApp.Instance.GetSystemService(Android.Content.Context.SensorService);
			sensorManager.RegisterListener(this, sensorManager.GetDefaultSensor(SensorType.Accelerometer), SensorDelay.Normal);
		}

		public void Stop()
		{
			sensorManager.UnregisterListener(this);
		}

		public void OnSensorChanged(SensorEvent e)
		{
			SensorChanged(e);
		}

		public void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy) { }
	}
}
