/*
 * Creates a fresh GestureDetector on each start and passes touches to it, so StartChallenge must
 * run before touches arrive.
 */
using System;

namespace Ubersleep.Droid.Challenges
{
	public abstract class GestureChallenge : Challenge
	{
		protected GestureDetector gestureDetector;

		public override void StartChallenge(Action onSuccess, Action onFailure)
		{
			gestureDetector = new GestureDetector();
		}

		public override void OnTouchEvent(Android.Views.MotionEvent e)
		{
			gestureDetector.OnTouchEvent(e);
		}
	}
}
