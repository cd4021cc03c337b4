using System;

namespace Ubersleep.Droid.Challenges
{
	public class TapChallenge : GestureChallenge
	{
		public override void StartChallenge(Action onSuccess, Action onFailure)
		{
			base.StartChallenge(onSuccess, onFailure);
			Message = "Tap to stop";			
			// Any single tap counts as success.
			gestureDetector.Tap += e => onSuccess();
		}
	}
}
