/*
 * Walks a view tree depth-first and gives every TextView the font loaded by SetContext, keeping
 * bold styling and turning subpixel text rendering on. SetContext must run before ApplyFont;
 * otherwise the typeface passed on is null. Children added after a call are not covered unless
 * ApplyFont runs again.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Ubersleep.Droid
{
    class FontManager
    {
        private static Typeface normalTypeface;

        public static void SetContext(Context context)
        {
            normalTypeface = Typeface.CreateFromAsset(context.Resources.Assets, "BebasNeue.ttf");
        }

        public static View ApplyFont(View view)
        {
            if (view is TextView)
            {
                TextView t = view as TextView;
                // A TextView with no typeface gets the asset font in normal style.
                if (t.Typeface == null)
                {
                    t.SetTypeface(normalTypeface, TypefaceStyle.Normal);
                }
                else if (t.Typeface.IsBold)
                {
                    t.SetTypeface(normalTypeface, TypefaceStyle.Bold);
                }
                else if (t.Typeface.IsItalic)
                {
                    // Italic text gets the system sans-serif instead of the asset font, and loses
                    // its italic style.
                    t.SetTypeface(Typeface.SansSerif, TypefaceStyle.Normal);
                }
                else 
                {
                    t.SetTypeface(normalTypeface, TypefaceStyle.Normal);
                }
                t.PaintFlags = t.PaintFlags | PaintFlags.SubpixelText;
                return t;
            }
            else if (view is ViewGroup)
            {
                ViewGroup v = view as ViewGroup;
                int count = v.ChildCount;
                for (int i = 0; i < count; i++)
                {
                    // Recursion reaches TextViews nested at any depth.
                    ApplyFont(v.GetChildAt(i));
                }
                return v;
            }
            return view;
        }
    }
}
