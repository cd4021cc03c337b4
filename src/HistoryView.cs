/*
 * Draws a nap-history chart: hour labels 0 to 24 every six hours near the bottom, and one white
 * line per calendar day each nap in History.Naps touches. Paints are built once by the
 * constructors, and OnDraw redraws everything from the nap list.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Ubersleep.Droid
{
    public class HistoryView : View
    {
        Paint barPaint;
        Paint axisPaint;

        public HistoryView(Context context) : base(context) { Initialize(); }
        public HistoryView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public HistoryView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        void Initialize()
        {
            barPaint = new Paint(PaintFlags.AntiAlias);
            barPaint.Color = Color.White;
            barPaint.StrokeWidth = 0.3f;
            axisPaint = new Paint(PaintFlags.AntiAlias);
            axisPaint.Color = Resources.GetColor(Resource.Color.pastel_blue);
            axisPaint.StrokeWidth = DpToPixels(2);
            axisPaint.SetTypeface(Typeface.CreateFromAsset(Resources.Assets, "BebasNeue.ttf"));
            axisPaint.TextAlign = Paint.Align.Center;
        }

        public static int DpToPixels(int dp)
        {
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, Application.Context.Resources.DisplayMetrics);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            axisPaint.TextSize = 0.2f * Height;
            for (int i = 0; i <= 24; i += 6)
                canvas.DrawText(i.ToString(), (0.02f + 0.96f * i / 24) * Width, 0.8f * Height, axisPaint);
            canvas.Save();
            canvas.Scale(0.96f * Width / 24, 0.1f * Height);
            // The half-unit shift is 0.02·Width across, lining hour 0 up with the "0" label, and
            // centres row 0 in the top band.
            canvas.Translate(0.5f, 0.5f);
            // Keeps hours 0 to 24 and rows 0 to 4, which are today and the four days before it.
            canvas.ClipRect(new RectF(0, -0.5f, 24, 4.5f));
            foreach (var nap in History.Naps)
            {
                // A 22:00–06:00 nap spans 22 to 30 on its first day and -2 to 6 on the next, and
                // the clip trims both to 0–24.
                for (var date = nap.Start.Date; date <= nap.End.Date; date = date.Add(System.TimeSpan.FromDays(1)))
                {
                    // Today is 0, so older days are drawn lower.
                    var dayIndex = (System.DateTime.Now.Date - date).Days;
                    canvas.DrawLine((float)(nap.Start - date).TotalHours, dayIndex, (float)(nap.End - date).TotalHours, dayIndex, barPaint);
                }
            }
            canvas.Restore();
        }
    }
}
