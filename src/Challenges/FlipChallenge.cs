/*
 * Succeeds once the device is turned over. The first reading becomes the reference direction, and
 * a later reading with a negative dot product against it (more than 90 degrees away) stops the
 * sensor and calls onSuccess.
 */
using System;

namespace Ubersleep.Droid.Challenges { 
	public class FlipChallenge : Challenge
	{
		double[] initialDirection;
		Accelerometer accelerometer;

		public override void StartChallenge(Action onSuccess, Action onFailure)
		{
			Message = "Flip to stop";
			accelerometer = new Accelerometer();
			accelerometer.SensorChanged += e =>
			{
				if (initialDirection == null) 
					initialDirection = new double[] { e.Values[0], e.Values[1], e.Values[2] };
				else if (initialDirection[0] * e.Values[0] + initialDirection[1] * e.Values[1] + initialDirection[2] * e.Values[2] < 0) {
					accelerometer.Stop();
					onSuccess();
				}
			};
		}

		public override void Abort()
		{
			accelerometer?.Stop();
			base.Abort();
		}
	}
}
