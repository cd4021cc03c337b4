// Stand-in for the Android.Graphics and Android.Util parts of Mono.Android. No pixels: the Canvas
// records what is drawn (texts, and lines with their arguments, cut to the clip rectangle).
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
	public struct Color
	{
		readonly uint argb;

		public Color(int argb)
		{
			this.argb = unchecked((uint)argb);
		}

		public static Color White => new Color(-1);
		public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)(0xFF000000 | (uint)(red << 16 | green << 8 | blue))));
		public override string ToString() => $"#{argb:X8}";
	}

	[Flags]
	public enum PaintFlags { AntiAlias = 1, SubpixelText = 128 }

	[Flags]
	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2 }

	public class Typeface : Java.Lang.Object
	{
		readonly TypefaceStyle style;

		Typeface(TypefaceStyle style)
		{
			this.style = style;
		}

		public static Typeface SansSerif { get; } = new Typeface(TypefaceStyle.Normal);
		public bool IsBold => style.HasFlag(TypefaceStyle.Bold);
		public bool IsItalic => style.HasFlag(TypefaceStyle.Italic);

		/// <summary>Throws when the asset file is missing, as Android does.</summary>
		public static Typeface CreateFromAsset(AssetManager mgr, string path) => File.Exists(Path.Combine(mgr.Folder, path))
			? new Typeface(TypefaceStyle.Normal) : throw new Java.Lang.RuntimeException("Font asset not found " + path);
	}

	public class Paint : Java.Lang.Object
	{
		public Paint(PaintFlags flags)
		{
			Flags = flags;
		}

		public enum Align { Left, Center, Right }

		public PaintFlags Flags { get; set; }
		public Color Color { get; set; }
		public float StrokeWidth { get; set; }
		public float TextSize { get; set; }
		public Align TextAlign { get; set; }
		public Typeface Typeface { get; private set; }

		public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;
	}

	public class RectF : Java.Lang.Object
	{
		public RectF(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public float Left { get; }
		public float Top { get; }
		public float Right { get; }
		public float Bottom { get; }
	}

	public class Canvas : Java.Lang.Object
	{
		/// <summary>Stand-in only: each text drawn, and each line as (x0,y0)-(x1,y1) in the coordinates it was drawn in.</summary>
		public readonly List<string> Drawn = new List<string>();
		readonly Stack<RectF> saved = new Stack<RectF>();
		RectF clip;

		public int Save()
		{
			saved.Push(clip);
			return saved.Count;
		}

		public void Restore() => clip = saved.Pop();
		/// <summary>
		/// Scale and translate do nothing here, so lines are recorded in the coordinates they were
		/// drawn in. On Android these transforms apply.
		/// </summary>
		public void Scale(float sx, float sy) { }
		public void Translate(float dx, float dy) { }

		public bool ClipRect(RectF rect)
		{
			clip = rect;
			return true;
		}

		/// <summary>
		/// Only the text is recorded; position and paint are ignored.
		/// </summary>
		public void DrawText(string text, float x, float y, Paint paint) => Drawn.Add(text);

		public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
		{
			if (clip != null)
			{
				if (Math.Max(startY, stopY) < clip.Top || Math.Min(startY, stopY) > clip.Bottom || Math.Max(startX, stopX) < clip.Left || Math.Min(startX, stopX) > clip.Right)
					return;
				startX = Math.Clamp(startX, clip.Left, clip.Right);
				stopX = Math.Clamp(stopX, clip.Left, clip.Right);
			}
			Drawn.Add(FormattableString.Invariant($"({startX:0.##},{startY:0.##})-({stopX:0.##},{stopY:0.##})"));
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet
	{
	}

	internal class AttributeSet : Java.Lang.Object, IAttributeSet
	{
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		/// <summary>
		/// Fixed at 1 in this stub, so ApplyDimension returns dips unchanged. Android gives the
		/// device's density.
		/// </summary>
		public float Density { get; } = 1;
	}

	public enum ComplexUnitType { Dip = 1 }

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => value * metrics.Density;
	}
}
