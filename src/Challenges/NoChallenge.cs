/*
 * Succeeds immediately on start, with no user action.
 */
using System;

namespace Ubersleep.Droid.Challenges
{
	public class NoChallenge : Challenge
	{
		public override void StartChallenge(Action onSuccess, Action onFailure)
		{
			Message = "No challenge!!!";
			onSuccess();
		}
	}
}
