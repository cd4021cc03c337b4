using System;

namespace Ubersleep.Droid.Challenges
{
	public class SwipeChallenge : GestureChallenge
	{
		public override void StartChallenge(Action onSuccess, Action onFailure)
		{
			base.StartChallenge(onSuccess, onFailure);
			Message = "Swipe to stop";
			// Any fling counts, whatever its direction or speed.
			gestureDetector.Fling += (e1, e2, velocityX, velocityY) => onSuccess();
		}
	}
}
