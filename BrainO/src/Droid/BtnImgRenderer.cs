/*
 * Renders the custom image button on Android by replacing the native button's background with a
 * StateListDrawable built from up to three background images, one each for the normal, pressed and
 * disabled states. When an icon source is set for a state, the icon is drawn onto a copy of that
 * state's background, placed left, centred or right by IconAlign with margins that depend on
 * screen width, and centred vertically. The background is built when an element attaches and again
 * when any image or icon source property changes. The load flag drops builds that start while one
 * is running, and the disposed flag stops a build that resumes after the renderer was disposed. On
 * first attach the button also gets the bundled bold font and a text gravity chosen from
 * TextAlign.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using BrainO;
using BrainO.Droid;
using BrainO.Droid.Extentions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BtnImgRender), typeof(BtnImgRenderer))]

namespace BrainO.Droid
{
    public class BtnImgRenderer : ButtonRenderer
    {
        /// <summary>
        /// Set when the renderer is disposed; BuildBackground checks it after each image load so
        /// that a build resuming after disposal stops without touching any drawables.
        /// </summary>
        bool disposed;
        /// <summary>
        /// True while BuildBackground runs; a call arriving meanwhile returns at once, so a source
        /// change made during a build does not start a second build.
        /// </summary>
        bool load;

        public static Dictionary<int, string> sBitmapBtnsCache = new Dictionary<int, string>();

        /// <summary>
        /// Marks the renderer disposed, so pending builds stop at their next check, then disposes
        /// the native control's current background before the base renderer disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                disposed = true;

                if (Control != null)
                {
                    Control.Background.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Declared async void, so the method returns to its caller at the first await inside
        /// BuildBackground, and the background appears once the images have loaded.
        /// </summary>
        protected async override void OnElementChanged(
            ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            // Font and alignment are applied only on the first attach, when there is no previous
            // element.
            if (e.OldElement == null)
            {
                Control.SetTypeface(Typeface.CreateFromAsset(Forms.Context.Assets, "ARLRDBD.TTF"), Android.Graphics.TypefaceStyle.Bold);

                BtnImgRender _baseElement = Element as BtnImgRender;

                // TextAlign is compared with the names of the ButtonTextAlign values; a string
                // that matches none of them leaves the native gravity unchanged.
                if (_baseElement.TextAlign != null)
                {
                    if (_baseElement.TextAlign == Constants.Strings.ButtonTextAlign.Center.ToString())
                        Control.Gravity = Android.Views.GravityFlags.Center;

                    if (_baseElement.TextAlign == Constants.Strings.ButtonTextAlign.Left.ToString())
                        Control.Gravity = Android.Views.GravityFlags.Fill;

                    // Right pushes the text to the right edge while keeping it centred vertically.
                    if (_baseElement.TextAlign == Constants.Strings.ButtonTextAlign.Right.ToString())
                        Control.Gravity = Android.Views.GravityFlags.Right | Android.Views.GravityFlags.CenterVertical;
                }

            }

            // Runs for every new element, including the first attach, so each element gets its own
            // background.
            if (e.NewElement != null)
            {

                await BuildBackground();
            }
        }

        /// <summary>
        /// Only the six image and icon source properties trigger a rebuild; every other property is
        /// left to the base renderer.
        /// </summary>
        protected async override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The icons are painted onto the background, so their changes rebuild it too.
            if (e.PropertyName == BtnImgRender.SourceProperty.PropertyName || e.PropertyName == BtnImgRender.IconSourceProperty.PropertyName ||
                e.PropertyName == BtnImgRender.IconSourcePressProperty.PropertyName || e.PropertyName == BtnImgRender.IconSourceDisabledProperty.PropertyName)
            {
                await BuildBackground();
            }
        }

        async Task BuildBackground()
        {
            if (!load)
            {
                load = true;
                BtnImgRender _baseElement = Element as BtnImgRender;

                // Normal is [not pressed, enabled], pressed is [pressed, enabled] and disabled is
                // [not enabled]. No two of these sets can match together, so the order in which
                // states are added does not change which drawable is drawn.
                using (var statesBackground = new StateListDrawable())
                {
                    // Without Source there is no normal state, and no fallback image is used for
                    // the pressed and disabled states.
                    if (_baseElement.Source != null)
                    {
                        using (var imgNormal = await _baseElement.Source.GetImageHandler().LoadImageAsync(_baseElement.Source, Context))
                        {
                            // After every await the disposed flag is checked; if the renderer was
                            // disposed while the image loaded, the method returns and leaves the
                            // current background in place.
                            if (!disposed)
                            {
                                if (imgNormal != null)
                                {
                                    if (_baseElement.IconSource != null)
                                    {
                                        using (var bitmapNormal = await _baseElement.IconSource.GetImageHandler().LoadImageAsync(_baseElement.IconSource, Context))
                                        {
                                            if (!disposed)
                                            {
                                                // The icon is composited onto a new bitmap, so
                                                // imgNormal itself stays free of the icon for the
                                                // fallback states below.
                                                var btnStart = PasteTwoImages(imgNormal, bitmapNormal, _baseElement.IconAlign);
                                                statesBackground.AddState(
                                                 new[] { -Android.Resource.Attribute.StatePressed, Android.Resource.Attribute.StateEnabled },
                                                new BitmapDrawable(btnStart));
                                            }
                                            else
                                            {
                                                return;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        statesBackground.AddState(
                                             new[] { -Android.Resource.Attribute.StatePressed, Android.Resource.Attribute.StateEnabled },
                                            new BitmapDrawable(imgNormal));
                                    }

                                    // With no pressed image, the plain normal background, without
                                    // its icon, also serves the pressed state.
                                    if (_baseElement.SourcePress == null)
                                    {
                                        statesBackground.AddState(
                                             new[] { Android.Resource.Attribute.StatePressed, Android.Resource.Attribute.StateEnabled },
                                            new BitmapDrawable(imgNormal));
                                    }

                                    // Likewise, with no disabled image the plain normal background
                                    // also serves the disabled state.
                                    if (_baseElement.SourceDisabled == null)
                                    {
                                        statesBackground.AddState(new[] { -Android.Resource.Attribute.StateEnabled },
                                            new BitmapDrawable(imgNormal));
                                    }

                                    // Assigning here shows the normal state before the pressed and
                                    // disabled images finish loading; the same drawable is
                                    // assigned again at the end.
                                    if (Control != null)
                                    {
                                        Control.Background = statesBackground;
                                    }

                                }
                            }
                            else
                            {
                                return;
                            }
                        }

                    }

                    // The pressed image is loaded independently of Source, so its state is added
                    // even when there is no normal background.
                    if (_baseElement.SourcePress != null)
                    {
                        var handlerPress = _baseElement.SourcePress.GetImageHandler();
                        // A pressed source whose image handler is null is skipped rather than
                        // loaded.
                        if (handlerPress != null)
                        {
                            using (var imgPressed = await handlerPress.LoadImageAsync(_baseElement.SourcePress, Context))
                            {
                                if (!disposed)
                                {
                                    if (imgPressed != null)
                                    {
                                        if (_baseElement.IconSourcePress != null)
                                        {
                                            using (var bitmapPress = await _baseElement.IconSourcePress.GetImageHandler().LoadImageAsync(_baseElement.IconSourcePress, Context))
                                            {
                                                if (!disposed)
                                                {
                                                    // The same IconAlign places the icon in every state,
                                                    // so the icon does not shift when the button is
                                                    // pressed.
                                                    var btnPress = PasteTwoImages(imgPressed, bitmapPress, _baseElement.IconAlign);
                                                    statesBackground.AddState(
                                                    new[] { Android.Resource.Attribute.StatePressed, Android.Resource.Attribute.StateEnabled },
                                                    new BitmapDrawable(btnPress));
                                                }
                                                else
                                                {
                                                    return;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            statesBackground.AddState(
                                            new[] { Android.Resource.Attribute.StatePressed, Android.Resource.Attribute.StateEnabled },
                                            new BitmapDrawable(imgPressed));
                                        }
                                    }
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }

                    }

                    // The disabled image follows the same pattern: the icon is pasted when
                    // IconSourceDisabled is set, otherwise the plain image is used.
                    if (_baseElement.SourceDisabled != null)
                    {
                        using (var imgDisable = await _baseElement.SourceDisabled.GetImageHandler().LoadImageAsync(_baseElement.SourceDisabled, Context))
                        {
                            if (!disposed)
                            {
                                if (imgDisable != null)
                                {
                                    if (_baseElement.IconSourceDisabled != null)
                                    {
                                        using (var bitmapDisabled = await _baseElement.IconSourceDisabled.GetImageHandler().LoadImageAsync(_baseElement.IconSourceDisabled, Context))
                                        {
                                            if (!disposed)
                                            {
                                                var btnDisabled = PasteTwoImages(imgDisable, bitmapDisabled, _baseElement.IconAlign);
                                                statesBackground.AddState(
                                                 new[] { -Android.Resource.Attribute.StateEnabled },
                                                new BitmapDrawable(btnDisabled));
                                            }
                                            else
                                            {
                                                return;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        statesBackground.AddState(
                                         new[] { -Android.Resource.Attribute.StateEnabled },
                                        new BitmapDrawable(imgDisable));
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                    if (Control != null)
                    {
                        // The drawable is applied only when at least one background source exists;
                        // with all three null the button keeps its native background, even if
                        // icons are set.
                        if (_baseElement.Source != null || _baseElement.SourceDisabled != null || _baseElement.SourcePress != null)
                        {
                            Control.Background = statesBackground;
                        }
                    }
                }

                load = false;
            }

        }

        /// <summary>
        /// Returns a new bitmap with the size and pixel config of image1: image1 is drawn at the
        /// origin, and image2 is drawn over it at the horizontal offset chosen by align and centred
        /// vertically.
        /// </summary>
        Bitmap PasteTwoImages(Bitmap image1, Bitmap image2, IconAlignEnum align)
        {
            var image1bitmap = Bitmap.CreateBitmap(image1.Width, image1.Height, image1.GetConfig());
            Canvas cvs = new Canvas(image1bitmap);
            float left = 0f;
            switch (align)
            {
                case IconAlignEnum.Left:
				// Left alignment uses a fixed margin from the left edge, chosen by screen width.
				left = GetCoordinateLeftXForButton();
                    break;
                case IconAlignEnum.Center:
                    // Each half uses integer division: a 301-wide background and a 51-wide icon
                    // give 150 - 25 = 125.
                    left = image1.Width / 2 - image2.Width / 2;
                    break;
                case IconAlignEnum.Right:
					// The icon ends one margin short of the right edge: a 300-wide background, a
					// 50-wide icon and a screen width of 360 give 300 - 50 - 35 = 215.
					left = image1bitmap.Width - image2.Width - GetCoordinateRightXForButton();
                    break;
                // Any other value leaves the icon at the left edge, at 0.
                default:
                    break;
            }

            // Also integer division: heights 100 and 40 give top = 30, while an icon taller than
            // the background gives a negative top and is clipped.
            var top = (image1.Height - image2.Height) / 2;
            //Draw the image to the destination bitmap.
            cvs.DrawBitmap(image1, 0f, 0f, null);
            // Drawn second, so the icon sits above the background.
            cvs.DrawBitmap(image2, left, top, null);
            return image1bitmap;
        }

        /// <summary>
        /// Left icon margin by App.ScreenWidth band: 320–374 gives 30, 375–413 gives 40, 414–599
        /// gives 20, and any other width, including those below 320, gives 18.
        /// </summary>
        float GetCoordinateLeftXForButton()
        {
            if (App.ScreenWidth >= 320 && App.ScreenWidth < 375)
            {
                return 30;
            }
            if (App.ScreenWidth >= 375 && App.ScreenWidth < 414)
            {
                return 40;
            }
            if (App.ScreenWidth >= 414 && App.ScreenWidth < 600)
            {
                return 20;
            }
            return 18;
        }

        /// <summary>
        /// Right icon margin by App.ScreenWidth band: 320–413 gives 35, 414–599 gives 20, and any
        /// other width, including those below 320, gives 25.
        /// </summary>
        float GetCoordinateRightXForButton()
        {
            if (App.ScreenWidth >= 320 && App.ScreenWidth < 414)
            {
                return 35;
            }
            if (App.ScreenWidth >= 414 && App.ScreenWidth < 600)
            {
                return 20;
            }
            return 25;
        }

        async Task<Android.Graphics.Drawables.Drawable> resize(int value)
        {
            Bitmap Result = null;
            try
            {
                if (sBitmapBtnsCache.ContainsKey(value))
                {
                    return await Drawable.CreateFromPathAsync(sBitmapBtnsCache[value]);
                }
                using (var image = ContextCompat.GetDrawable(Forms.Context, value))
                {
                    var DocumentsPath = System.IO.Path.GetTempPath();
                    string filePath = System.IO.Path.Combine(DocumentsPath, Guid.NewGuid().ToString() + ".png");


                    sBitmapBtnsCache.Add(value, filePath);

                    BitmapFactory.Options options = new BitmapFactory.Options();
                    options.InJustDecodeBounds = true;
                    int height = image.IntrinsicHeight;
                    int width = image.IntrinsicWidth;
                    options.InSampleSize = CalculateInSampleSize(options, width, height);
                    options.InJustDecodeBounds = false;
                    Result = await BitmapFactory.DecodeResourceAsync(Context.Resources, value, options);

                    using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.OpenOrCreate))
                    {
                        await Result.CompressAsync(Bitmap.CompressFormat.Png, 100, stream);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return new BitmapDrawable(Forms.Context.Resources, Result);
        }

        /// <summary>
        /// Doubles a power-of-two sample size, starting at 1, while both halved dimensions from
        /// options.OutWidth and OutHeight, divided by it, still exceed the request. For a 2000×1000
        /// source and a 400×200 request the halves are 1000×500; the size goes 1 to 2 (500&gt;200,
        /// 1000&gt;400) to 4 (250&gt;200, 500&gt;400) and stops because 125 is not above 200,
        /// giving 4.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            int height = options.OutHeight;
            int width = options.OutWidth;
            int inSampleSize = 1;

            // The entry test needs only one dimension to be larger, but the loop needs both: a
            // 1000×100 source against a 400×200 request enters, yet the half height of 50 stops
            // the loop at 1.
            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = height / 2;
                int halfWidth = width / 2;

                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }
            return inSampleSize;
        }
    }
}
