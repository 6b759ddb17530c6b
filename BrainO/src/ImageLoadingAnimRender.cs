/*
 * Image subclass adding a bindable list of string sources with a null default. Changing the list's
 * contents is not a property change, but assigning a new list is.
 */
using System.Collections.Generic;
using Xamarin.Forms;


namespace BrainO
{
	public class ImageLoadingAnimRender : Image
	{

		public static readonly BindableProperty SourceListProperty =
			BindableProperty.Create<ImageLoadingAnimRender, List<string>>(w => w.SourceList, default(List<string>), propertyChanged: (s, d, o) => s.ToString());

		public List<string> SourceList
		{
			get { return (List<string>)GetValue(SourceListProperty); }
			set { SetValue(SourceListProperty, value); }
		}
	}
}
