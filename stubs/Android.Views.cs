// Stand-in for the Android.Views and Android.Widget parts of Mono.Android: a view tree built by the
// host's layout inflater, clicks and touches, a gesture detector, and toasts. Nothing is laid out or
// painted: a view's Draw goes to a recording Canvas.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum MotionEventActions { Down = 0, Up = 1 }

	[Flags]
	public enum WindowManagerFlags { AllowLockWhileScreenOn = 0x1, KeepScreenOn = 0x80, ShowWhenLocked = 0x80000, TurnScreenOn = 0x200000, DismissKeyguard = 0x400000 }

	[Flags]
	public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

	public class MotionEvent : Java.Lang.Object
	{
		internal MotionEvent(MotionEventActions action, float x, float y, long eventTime)
		{
			Action = action;
			X = x;
			Y = y;
			EventTime = eventTime;
		}

		public MotionEventActions Action { get; }
		public float X { get; }
		public float Y { get; }
		public long EventTime { get; }
	}

	public class Window : Java.Lang.Object
	{
		internal Window(View decorView)
		{
			DecorView = decorView;
		}

		public View DecorView { get; }

		/// <summary>
		/// Flags are ignored in this stub.
		/// </summary>
		public void AddFlags(WindowManagerFlags flags) { }
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;

		internal LayoutInflater(Context context)
		{
			this.context = context;
		}

		public View Inflate(int resource, ViewGroup root)
		{
			var view = Host.Current.Inflate(resource, context);
			root?.AddView(view);
			return root ?? view;
		}
	}

	/// <summary>Turns a Down/Up pair into a fling (moved far and fast) or a single tap (short, in place).</summary>
	public class GestureDetector : Java.Lang.Object
	{
		readonly IOnGestureListener listener;
		MotionEvent down;

		public GestureDetector(IOnGestureListener listener)
		{
			this.listener = listener;
		}

		public bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down)
				down = e;
			if (e.Action != MotionEventActions.Up || down == null)
				return false;
			var start = down;
			down = null;
			// Android takes touch slop, fling velocity and tap timeout from the device's view
			// configuration and tracks the moves in between. This stub uses fixed limits of 20, 50
			// per second and 500 ms, and looks only at the two ends. For example, down at (0,0) at
			// 0 ms and up at (100,0) at 200 ms moves 100 > 20 at 500 per second > 50, so it is a
			// fling. An up at the same place after 100 ms is a single tap. Max(1, ...) keeps a
			// zero-length gesture from dividing by zero.
			float dx = e.X - start.X, dy = e.Y - start.Y, seconds = Math.Max(1, e.EventTime - start.EventTime) / 1000f;
			if (Math.Sqrt(dx * dx + dy * dy) > 20)
				return Math.Max(Math.Abs(dx), Math.Abs(dy)) / seconds > 50 && listener.OnFling(start, e, dx / seconds, dy / seconds);
			return e.EventTime - start.EventTime < 500 && listener.OnSingleTapUp(e);
		}

		public interface IOnGestureListener
		{
			bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			bool OnSingleTapUp(MotionEvent e);
		}

		public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
		{
			public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
			public virtual bool OnSingleTapUp(MotionEvent e) => false;
		}
	}

	public class View : Java.Lang.Object
	{
		internal ViewGroup Parent;
		internal Color? Background;

		public View(Context context) { Context = context; }
		public View(Context context, IAttributeSet attrs) : this(context) { }
		public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }
		protected View(IntPtr javaReference, JniHandleOwnership transfer) { }

		public Context Context { get; }
		public Resources Resources => Context.Resources;
		public int Id { get; set; }
		public ViewStates Visibility { get; set; }
		/// <summary>
		/// Always 0 in this stub, as nothing is laid out.
		/// </summary>
		public int Width { get; }
		public int Height { get; }
		public StatusBarVisibility SystemUiVisibility { get; set; }

		public event EventHandler Click;
		public event EventHandler<TouchEventArgs> Touch;

		public void SetBackgroundColor(Color color) => Background = color;
		/// <summary>
		/// Does nothing in this stub; no redraw is scheduled.
		/// </summary>
		public void Invalidate() { }
		public void Draw(Canvas canvas) => OnDraw(canvas);
		protected virtual void OnDraw(Canvas canvas) { }

		public View FindViewById(int id) => Find(id);
		public T FindViewById<T>(int id) where T : View => (T)Find(id);
		internal virtual View Find(int id) => Id == id ? this : null;

		public bool PerformClick()
		{
			Click?.Invoke(this, EventArgs.Empty);
			return Click != null;
		}

		internal bool Shown => Visibility == ViewStates.Visible && (Parent == null || Parent.Shown);

		internal bool DispatchTouch(MotionEvent e)
		{
			if (Touch == null)
				return false;
			var args = new TouchEventArgs(true, e);
			Touch(this, args);
			return args.Handled;
		}

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }
			public MotionEvent Event { get; }
		}
	}

	public abstract class ViewGroup : View
	{
		readonly List<View> children = new List<View>();

		protected ViewGroup(Context context) : base(context) { }
		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal IEnumerable<View> Children => children;
		public int ChildCount => children.Count;
		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
		public void AddView(View child) => AddView(child, -1);

		public void AddView(View child, int index)
		{
			if (child.Parent != null)
				throw new Java.Lang.IllegalStateException("The specified child already has a parent.");
			children.Insert(index < 0 ? children.Count : index, child);
			child.Parent = this;
		}

		/// <summary>Does nothing for a view that is not a direct child, as on Android.</summary>
		public void RemoveView(View view)
		{
			if (children.Remove(view))
				view.Parent = null;
		}

		public void RemoveViewAt(int index)
		{
			children[index].Parent = null;
			children.RemoveAt(index);
		}

		internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
	}
}

namespace Android.Views.InputMethods
{
	public class InputMethodManager : Java.Lang.Object
	{
	}
}

namespace Android.Widget
{
	using Android.Views;

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class TextView : View
	{
		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public string Text { get; set; } = "";
		public Typeface Typeface { get; private set; }
		public PaintFlags PaintFlags { get; set; }

		/// <summary>
		/// The style is ignored in this stub.
		/// </summary>
		public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = tf;
		/// <summary>
		/// The color is ignored in this stub.
		/// </summary>
		public void SetTextColor(Color color) { }

		protected override void OnDraw(Canvas canvas)
		{
			if (!string.IsNullOrEmpty(Text))
				canvas.DrawText(Text, 0, 0, new Paint(PaintFlags));
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public Button(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public enum ToastLength { Short = 0 }

	public class Toast : Java.Lang.Object
	{
		readonly string text;

		Toast(string text)
		{
			this.text = text;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

		/// <summary>
		/// Adds the text to the host's list instead of showing it. The duration was already dropped
		/// by MakeText.
		/// </summary>
		public void Show()
		{
			lock (Host.Current.Toasts)
				Host.Current.Toasts.Add(text);
		}
	}
}
