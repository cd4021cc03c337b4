/*
 * Hands the challenge to MoveService running in the foreground. The service's static callbacks are
 * pointed at this challenge's result actions, and its countdown ticks are shown as status text
 * below the instruction. Abort stops the service.
 */
using Android.Content;
using System;

namespace Ubersleep.Droid.Challenges
{
	public class MoveChallenge : Challenge
	{
		Intent service = new Intent(UbersleepApp.Instance, typeof(MoveService));
		string instruction = "The alarm will come back until you move your device around to show that you are really awake.";
		public override void StartChallenge(Action onSuccess, Action onFailure)
		{
			Message = instruction;
			UbersleepApp.Instance.StartForegroundService(service);
			// The static handlers are replaced, so an earlier start's callbacks and views are let go.
			MoveService.OnSuccess = onSuccess;
			MoveService.OnFailure = onFailure;
			MoveService.Countdown = seconds => 
			{
				// Without a handler from CreateView there is no thread to post to, so ticks are
				// dropped.
				if (handler == null)
					return;
				// Negative seconds mean the pause limit was exceeded, positive seconds count down,
				// and zero clears the status.
				var status = System.Math.Sign(seconds) switch { -1 => $"Your device has stopped moving; maybe you dozed away again! New alarm goes off in {-seconds} seconds.", 1 => $"Keep moving for {seconds} more seconds!", _ => "" };
				// Posting is needed because the service calls Countdown from a thread-pool loop,
				// not the UI thread.
				handler.Post(() => layout.FindViewById<Android.Widget.TextView>(Resource.Id.content).Text = instruction + "\n" +  status);
			};
		}

		public override void Abort()
		{
			UbersleepApp.Instance.StopService(service);
			base.Abort();
		}
	}
}
