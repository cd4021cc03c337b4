/*
 * A Button that paints its own line icon and its label over the standard button background,
 * choosing both from the current style. Setting CurrentButtonStyle triggers a redraw and hides the
 * view only for Invisible. Every constructor calls Initialize, so the shared paint exists before
 * OnDraw runs. The icon is drawn on a canvas scaled by the view width, so the paint's stroke width
 * and all icon coordinates are fractions of that width.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Ubersleep.Droid
{
    public class ButtonView : Button
    {
        public enum ButtonStyle
        {
            Cancel, Clear, Continue, Rise, Start, Stop, Invisible
        }

        private Paint buttonPaint;
        private ButtonStyle currentButtonStyle = ButtonStyle.Start;

        /// <summary>
        /// Write-only, so callers cannot read the style back.
        /// </summary>
        public ButtonView.ButtonStyle CurrentButtonStyle
        {
            set
            {
                currentButtonStyle = value;
                Invalidate();
                // Invisible keeps the button's layout space while hiding it.
                Visibility = currentButtonStyle == ButtonStyle.Invisible ? Android.Views.ViewStates.Invisible : Android.Views.ViewStates.Visible;
            }
        }

        public ButtonView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public ButtonView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public ButtonView(Context context) : base(context)
        {
            Initialize();
        }


        protected ButtonView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            DrawButtonIcon(canvas);
            DrawButtonText(canvas);
        }

        private void DrawButtonIcon(Canvas canvas)
        {
            canvas.Save();
            // Both axes are scaled by Width, so the icon's y coordinates are also fractions of the
            // width. For a 200-pixel-wide button, Rise's first stroke runs from (60,80) to
            // (90,110), and the 0.03 stroke is 6 pixels.
            canvas.Scale(Width, Width);

            switch (currentButtonStyle)
            {
                case ButtonStyle.Rise:
                    canvas.DrawLine(.30f, .40f, .45f, .55f, buttonPaint);
                    canvas.DrawLine(.44f, .55f, .70f, .15f, buttonPaint);
                    break;
                case ButtonStyle.Cancel:
                case ButtonStyle.Clear:
                    canvas.DrawLine(.30f, .15f, .70f, .55f, buttonPaint);
                    canvas.DrawLine(.70f, .15f, .30f, .55f, buttonPaint);
                    break;
                case ButtonStyle.Continue:
                case ButtonStyle.Start:
                    canvas.DrawLine(.40f, .15f, .60f, .36f, buttonPaint);
                    canvas.DrawLine(.60f, .35f, .40f, .55f, buttonPaint);
                    break;
                case ButtonStyle.Invisible:
                    //nothing to do here
                    break;
                // Stop has no case of its own and lands here, getting the same cross as Cancel and
                // Clear.
                default:
                    canvas.DrawLine(.30f, .15f, .70f, .55f, buttonPaint);
                    canvas.DrawLine(.70f, .15f, .30f, .55f, buttonPaint);
                    break;
            }

            canvas.Restore();
        }

        private void DrawButtonText(Canvas canvas)
        {
            // This runs after the canvas is restored, so sizes are in pixels and are recomputed on
            // every draw. For a 200-pixel width, the text is 50 pixels tall with its baseline at
            // 170, centered at x 100.
            buttonPaint.TextSize = 0.25f * Width;
            // The label is the enum member's name, such as "Rise".
            canvas.DrawText(currentButtonStyle.ToString(), Width / 2f, 0.85f * Width, buttonPaint);
        }

        private void Initialize()
        {
            buttonPaint = new Paint(PaintFlags.AntiAlias);
            buttonPaint.Color = Color.White;
            buttonPaint.StrokeWidth = 0.03f;
            // Each button loads the font from assets again.
            buttonPaint.SetTypeface(Typeface.CreateFromAsset(Resources.Assets, "BebasNeue.ttf"));
            buttonPaint.TextAlign = Paint.Align.Center;
        }
    }
}
