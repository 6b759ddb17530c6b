/*
 * Draws the custom label as a native TextView with a filled, bordered background whose fill
 * colour, border width and border colour come from the CustomLabel element. On the first attach
 * the TextView is taken from an inflated layout and its texbox drawable is recoloured in place. On
 * later element changes, and whenever BorderColor changes, the background is replaced by a new
 * rounded GradientDrawable built from the same three element values.
 */
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Android.Widget;
using Android.Views;
using BrainO.Droid;
using BrainO;
using Android.Graphics.Drawables;

[assembly: ExportRenderer(typeof(CustomLabel), typeof(CustomLabelRenderer))]
namespace BrainO.Droid
{
    public class CustomLabelRenderer : LabelRenderer
    {
        #region CustomProperties
        /// <summary>
        /// The TextView taken from the inflated layout; it becomes the native control.
        /// </summary>
        TextView TextView;
        /// <summary>
        /// The layout the TextView was inflated into; it is used only during the first attach.
        /// </summary>
        Android.Widget.RelativeLayout RelativeLayout;
        #endregion

        public CustomLabelRenderer() : base()
        {
          
        }

        /// <summary>
        /// Control is null only before a native view exists, so the first branch runs once per
        /// renderer and the else branch runs on later element changes.
        /// </summary>
        protected override void OnElementChanged(
          ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                LayoutInflater LayoutInflater = (LayoutInflater)Context.GetSystemService(Android.Content.Context.LayoutInflaterService);

                // Inflated with no parent and without attaching, so the layout never joins a view
                // hierarchy.
                RelativeLayout = (Android.Widget.RelativeLayout)LayoutInflater.Inflate(
                    Resource.Layout.CustomControl, null, false);

                TextView = RelativeLayout.FindViewById<TextView>(
                    Resource.Id.textView);

                // The resource's own drawable is recoloured rather than replaced, so its shape
                // comes from the resource.
                TextView.SetBackgroundResource(Resource.Drawable.texbox);
                // The texbox shape is coloured in place, so Background stays a GradientDrawable.
                ((GradientDrawable)TextView.Background).SetColor((((CustomLabel)Element).BackGroundColor).ToAndroid());
                ((GradientDrawable)TextView.Background).SetStroke(((CustomLabel)Element).BorderWidth, (((CustomLabel)Element).BorderColor).ToAndroid());

                // The TextView leaves the inflated layout before the renderer adopts it.
                RelativeLayout.RemoveView(TextView);
                // From here on, Control refers to this TextView.
                SetNativeControl(TextView);
            }
            else
            {
                Control.SetBackgroundResource(Resource.Drawable.texbox);
                // A fresh drawable with a corner radius of 8, so the look no longer depends on the
                // texbox resource.
                GradientDrawable DrawableLayout = new GradientDrawable();
                DrawableLayout.SetColor(((CustomLabel)Element).BackGroundColor.ToAndroid());
                DrawableLayout.SetCornerRadius(8);

                DrawableLayout.SetStroke(((CustomLabel)Element).BorderWidth, ((CustomLabel)Element).BorderColor.ToAndroid());
                Control.SetBackgroundDrawable(DrawableLayout);
            }
        }

        protected override void OnElementPropertyChanged(
          object sender,
          System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Nothing is rebuilt when either the element or the native view is missing.
            if (this.Element == null || this.Control == null)
            {
                return;
            }
            // Only BorderColor triggers a rebuild. The new drawable also reads BackGroundColor and
            // BorderWidth, so changes to those appear at the next BorderColor change or element
            // change.
            if (e.PropertyName == CustomLabel.BorderColorProperty.PropertyName)
            {
                Control.SetBackgroundResource(Resource.Drawable.texbox);
                GradientDrawable DrawableLayout = new GradientDrawable();			    
			    DrawableLayout.SetColor(((CustomLabel)Element).BackGroundColor.ToAndroid());			     
			    DrawableLayout.SetCornerRadius(8);

			    DrawableLayout.SetStroke(((CustomLabel)Element).BorderWidth, ((CustomLabel)Element).BorderColor.ToAndroid());
                Control.SetBackgroundDrawable(DrawableLayout);
            }
        }
    }
}
