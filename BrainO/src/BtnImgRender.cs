/*
 * Button subclass that only declares bindable properties: background images and icons for the
 * normal, pressed and disabled states, a tag string, a text-alignment string and an icon
 * alignment. Nothing in this class reads them. Each CLR property is a thin wrapper over GetValue
 * and SetValue, so values set from XAML, bindings or styles all land in the same store.
 */
using Xamarin.Forms;

namespace BrainO
{
	public class BtnImgRender : Button
	{

		/// <summary>
		/// Created with the generic expression overload, so the property name comes from p =&gt;
		/// p.Source; image defaults are null, meaning there is no image until one is set.
		/// </summary>
		public static readonly BindableProperty SourceProperty =
			BindableProperty.Create<BtnImgRender, ImageSource>(p => p.Source, default(ImageSource));

		public ImageSource Source
		{
			get { return (ImageSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public static readonly BindableProperty SourcePressProperty =
			BindableProperty.Create<BtnImgRender, ImageSource>(p => p.SourcePress, default(ImageSource));
		public ImageSource SourcePress
		{
			get { return (ImageSource)GetValue(SourcePressProperty); }
			set { SetValue(SourcePressProperty, value); }
		}

		public static readonly BindableProperty SourceDisabledProperty =
			BindableProperty.Create<BtnImgRender, ImageSource>(p => p.SourceDisabled, default(ImageSource));

		public ImageSource SourceDisabled
		{
			get { return (ImageSource)GetValue(SourceDisabledProperty); }
			set { SetValue(SourceDisabledProperty, value); }
		}

		public static readonly BindableProperty IconSourceProperty =
			BindableProperty.Create<BtnImgRender, ImageSource>(p => p.IconSource, default(ImageSource));

		public ImageSource IconSource
		{
			get { return (ImageSource)GetValue(IconSourceProperty); }
			set { SetValue(IconSourceProperty, value); }
		}

		public static readonly BindableProperty IconSourcePressProperty =
			BindableProperty.Create<BtnImgRender, ImageSource>(p => p.IconSourcePress, default(ImageSource));

		public ImageSource IconSourcePress
		{
			get { return (ImageSource)GetValue(IconSourcePressProperty); }
			set { SetValue(IconSourcePressProperty, value); }
		}

		public static readonly BindableProperty IconSourceDisabledProperty =
			BindableProperty.Create<BtnImgRender, ImageSource>(p => p.IconSourceDisabled, default(ImageSource));

		public ImageSource IconSourceDisabled
		{
			get { return (ImageSource)GetValue(IconSourceDisabledProperty); }
			set { SetValue(IconSourceDisabledProperty, value); }
		}

		/// <summary>
		/// Tag and TextAlign are free-form strings with null defaults, and no accepted values are
		/// checked here.
		/// </summary>
		public static readonly BindableProperty TagProperty =
		BindableProperty.Create<BtnImgRender, string>(p => p.Tag, default(string));

		public string Tag
		{
			get { return (string)GetValue(TagProperty); }
			set { SetValue(TagProperty, value); }
		}

		public static readonly BindableProperty TextAlignProperty =
		BindableProperty.Create<BtnImgRender, string>(p => p.TextAlign, default(string));

		public string TextAlign
		{
			get { return (string)GetValue(TextAlignProperty); }
			set { SetValue(TextAlignProperty, value); }
		}

		/// <summary>
		/// The only non-null default among these properties: icon alignment starts as Left.
		/// </summary>
		public static readonly BindableProperty IconAlignProperty =
		BindableProperty.Create<BtnImgRender, IconAlignEnum>(p => p.IconAlign, IconAlignEnum.Left);

		public IconAlignEnum IconAlign
		{
			get { return (IconAlignEnum)GetValue(IconAlignProperty); }
			set { SetValue(IconAlignProperty, value); }
		}

	}
}
