/*
 * Wraps the Android gesture detector so callers receive fling and single-tap events through
 * assignable delegates instead of writing a listener subclass. Events passed to OnTouchEvent go to
 * the platform detector, and its private listener forwards them to Fling and Tap.
 */
using Android.Views;
using System;

namespace Ubersleep.Droid {

	public class GestureDetector {
		
		private Android.Views.GestureDetector detector;

		/// <summary>
		/// Starts as an empty delegate, so the listener can invoke it without a null check.
		/// </summary>
		public Action<MotionEvent, MotionEvent, float, float> Fling = delegate { };
		public Action<MotionEvent> Tap = delegate { };

		public GestureDetector() {
			detector = new Android.Views.GestureDetector( new Listener(this));
		}

		public void OnTouchEvent(MotionEvent e) {
			detector.OnTouchEvent(e);
		}

		private class Listener : Android.Views.GestureDetector.SimpleOnGestureListener {
			
			private GestureDetector detector;

			public Listener(GestureDetector detector) {
				this.detector = detector;
			}

			public override bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) {
				detector.Fling(e1, e2, velocityX, velocityY);
				return base.OnFling(e1, e2, velocityX, velocityY);
			}

			public override bool OnSingleTapUp(MotionEvent e) {
				detector.Tap(e);
				return base.OnSingleTapUp(e);
			}
		}

	}

}
