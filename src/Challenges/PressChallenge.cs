/*
 * Succeeds when a touch is held for at least five seconds and then released. The first Down
 * records the start time and starts a one-second timer that updates the message. Up checks the
 * held time, then resets the start, message and timer so a short press can be retried.
 */
using PerpetualEngine;
using System;

namespace Ubersleep.Droid.Challenges
{
	public class PressChallenge : GestureChallenge
	{
		DateTime? startedPressing;
		/// <summary>
		/// Null while nothing is pressed; otherwise, the time since the press began.
		/// </summary>
		TimeSpan? PressDuration => startedPressing == null ? null : DateTime.Now - (DateTime)startedPressing;
		SimpleTimer countdown = SimpleTimer.Create();
		Action onSuccess;

		public override void StartChallenge(Action onSuccess, Action onFailure)
		{
			Message = "Press 5 seconds to stop";
			base.StartChallenge(onSuccess, onFailure);
			this.onSuccess = onSuccess;
		}

		public override void OnTouchEvent(Android.Views.MotionEvent e)
		{
			base.OnTouchEvent(e);
			// Only a Down with no press in progress starts timing.
			if (!startedPressing.HasValue && e.Action == Android.Views.MotionEventActions.Down)
			{
				startedPressing = DateTime.Now;
				countdown.Repeat(TimeSpan.FromSeconds(1), () =>
				{
					if (!startedPressing.HasValue)
						return;
					if (PressDuration.HasValue && PressDuration.Value.TotalSeconds >= 5)
						Message = "Release to stop";
					else
						Message = $"Press {5 - (int)(PressDuration?.TotalSeconds)} seconds to stop";
				}, true);
			}
			else if (e.Action == Android.Views.MotionEventActions.Up)
			{
				if (PressDuration >= TimeSpan.FromSeconds(5))
				{
					onSuccess();
				}
				startedPressing = null;
				Message = "Press 5 seconds to stop";
				countdown.Clear();
			}
		}
	}
}
