/*
 * Base class for the wake-up challenges. CreateView inflates the shared layout and keeps the
 * handler, StartChallenge reports through the two callbacks, and OnTouchEvent and Abort are
 * optional hooks. FromString builds a new instance from a class name.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using System;

namespace Ubersleep.Droid.Challenges
{
	public abstract class Challenge
	{
		protected View layout;
		protected Handler handler;

		public abstract void StartChallenge(Action onSuccess, Action onFailure);

		public virtual View CreateView(LayoutInflater inflater, Handler handler = null)
		{
			this.handler = handler;
			layout = inflater.Inflate(Resource.Layout.Challenge_Layout, null);
			FontManager.ApplyFont(layout);
			return layout;
		}

		public string Message
		{
			get { return layout.FindViewById<TextView>(Resource.Id.content).Text; }
			// Unlike the getter, the setter does nothing when CreateView has not run yet.
			set
			{
				var content = layout?.FindViewById<TextView>(Resource.Id.content);
				if (content != null)
					content.Text = value;
			}
		}

		public virtual void OnTouchEvent(MotionEvent e)
		{
		}

		public virtual void Abort()
		{
		}

		public static Challenge FromString(string className)
		{
			switch (className)
			{
				case "FlipChallenge":
					return new FlipChallenge();
				case "MoveChallenge":
					return new MoveChallenge();
				case "NoChallenge":
					return new NoChallenge();
				case "PressChallenge":
					return new PressChallenge();
				case "SwipeChallenge":
					return new SwipeChallenge();
				case "TapChallenge":
					return new TapChallenge();
				// An unknown name is logged and falls back to a PressChallenge rather than
				// failing.
				default:
					Console.WriteLine($"Could not find a challenge called {className}");
					return new PressChallenge();
			}
		}
	}
}
