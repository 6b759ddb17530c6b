/*
 * Shows BlurView as a native ImageView holding a blurred snapshot. Each size change captures the
 * first child of the control's third ancestor view group and hands it to BlurBuilder. BlurBuilder
 * draws that view into a bitmap, scales it, and blurs it with RenderScript before the result is
 * set on the ImageView.
 */
using Android.Content;
using Android.Graphics;
using Android.Renderscripts;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using BrainO;
using BrainO.Droid.Renderes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BlurView), typeof(BlurViewRenderer))]
namespace BrainO.Droid.Renderes
{
    [Preserve]
    public class BlurViewRenderer : ViewRenderer<BlurView, ImageView>
    {
        public BlurViewRenderer()
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<BlurView> e)
        {
            base.OnElementChanged(e);
            if (Control == null)
            {
                // The ImageView is created only when no native control exists yet, so an existing
                // one is kept when the element changes.
                SetNativeControl(new ImageView(Context, null) { });
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Element != null)
            {
                var control = Control;
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            try
            {
                // Any exception while walking up the parents, casting or blurring is swallowed,
                // and the image shown before stays in place.
                var bitmaps = BlurBuilder.blur(((Android.Views.ViewGroup)Control.Parent.Parent.Parent).GetChildAt(0));
                Control.SetImageBitmap(bitmaps);
            }
            catch
            {
            }

        }
    }
    public class BlurBuilder
    {
        /// <summary>
        /// A scale of 1 keeps the bitmap at full size; 0.5 would turn 1080x1920 into 540x960.
        /// </summary>
        private static float BITMAP_SCALE = 1f;
        /// <summary>
        /// 25 is the largest radius ScriptIntrinsicBlur accepts.
        /// </summary>
        private static float BLUR_RADIUS = 25f;

        public static Bitmap blur(Android.Views.View v)
        {
            return blur(v.Context, getScreenshot(v));
        }

        public static Bitmap blur(Context ctx, Bitmap image)
        {
            int width = (int)(System.Math.Round(image.Width * BITMAP_SCALE));
            int height = (int)(System.Math.Round(image.Height * BITMAP_SCALE));
            Bitmap inputBitmap = Bitmap.CreateScaledBitmap(image, width, height, false);
            // The output starts as a copy of the input and is overwritten by the blur result.
            Bitmap outputBitmap = Bitmap.CreateBitmap(inputBitmap);

            RenderScript rs = RenderScript.Create(ctx);
            // The U8_4 element matches the four bytes per pixel of ARGB_8888 bitmaps.
            ScriptIntrinsicBlur theIntrinsic = ScriptIntrinsicBlur.Create(rs, Android.Renderscripts.Element.U8_4(rs));
            Allocation tmpIn = Allocation.CreateFromBitmap(rs, inputBitmap);
            Allocation tmpOut = Allocation.CreateFromBitmap(rs, outputBitmap);
            theIntrinsic.SetRadius(BLUR_RADIUS);
            theIntrinsic.SetInput(tmpIn);
            theIntrinsic.ForEach(tmpOut);
            // The blurred pixels are written from the allocation back into outputBitmap.
            tmpOut.CopyTo(outputBitmap);

            return outputBitmap;
        }

        private static Bitmap getScreenshot(Android.Views.View v)
        {
            // The bitmap takes the view's current width and height, and Draw paints the view onto
            // it through the canvas.
            Bitmap bitmap = Bitmap.CreateBitmap(v.Width, v.Height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            v.Draw(canvas);
            return bitmap;
        }
    }
}
