/*
 * Builds the cell shown for each flyout menu entry: an icon and a centred title in a horizontal
 * purple row. Both bind to the cell's BindingContext through the IconSource and Title paths, which
 * match the FlyOutMenuItem properties. Sizes scale with App.ScreenHeight, so they change with the
 * device rather than staying fixed.
 */
using Brain_O.Localization;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarin.Forms;

namespace BrainO
{
    public class FlyOutMenuCell : CellView
    {
        public Label name { get; set; }

        public StackLayout viewCellContent { get; set; }

        public Image iconItem { get; set; }

        public FlyOutMenuCell()
        {
            // The icon is a square 6% of the screen height on each side; for example, a height of
            // 800 gives 48 by 48.
            iconItem = new Image()
            {
                HeightRequest = 6 * App.ScreenHeight / 100,
                WidthRequest = 6 * App.ScreenHeight / 100,
            };
            // Binds by name only, so renaming the item's IconSource property silently leaves the
            // image empty.
            iconItem.SetBinding(Image.SourceProperty, "IconSource");

            name = new Label()
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null),
                TextColor = Color.FromHex("#EBD5E9"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,                
            };
            name.SetBinding(Label.TextProperty, "Title");
            // The label is 10% of the screen height tall, so it sets the row height over the
            // smaller icon.
            name.HeightRequest = 10 * App.ScreenHeight / 100;
            name.HorizontalTextAlignment = TextAlignment.Center;
            name.VerticalTextAlignment = TextAlignment.Center;

            // The left padding of 10 and spacing of 10 place the icon before the title, in the
            // same order as Children.
            viewCellContent = new StackLayout()
            {
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 10,
                BackgroundColor = Color.FromHex("#B058A5"),
                Orientation = StackOrientation.Horizontal,
                Children = { this.iconItem, this.name }
            };

            View = viewCellContent;
        }
    }
}
