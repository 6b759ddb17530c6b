/*
 * List header cell that builds a horizontal row of three white labels: a localized game-name
 * heading, a date label bound to the Key property of its binding context, and a localized score
 * heading. Layout is called from the constructor and sizes the cell from App.ScreenWidth and
 * App.ScreenHeight, so those values must already be set when the cell is created.
 */
using System;

using Xamarin.Forms;
using BrainO;

namespace BrainO
{
	public class HeaderStatsCell : ViewCell
	{
		
		private Label GameName { get; set; } = new Label();

		private Label ScoreGame { get; set; } = new Label();

		private Label DateLabel { get; set; } = new Label();

		public async void Layout()
		{
			// Row height is 6% of the screen height; for example, a height of 800 gives 48.
			this.Height = 6 * App.ScreenHeight / 100;

			int fontSize = 0;
			// Android uses 2.5% of the screen width and other platforms 3.5%, plus one. With a
			// width of 400 that is 11 on Android and 15 elsewhere, and the labels add 3 more,
			// giving 14 and 18.
			if (Device.OS == TargetPlatform.Android)
			{
				fontSize = Convert.ToInt32((App.ScreenWidth * 2.5) / 100) + 1;
			}
			else
			{
				fontSize = Convert.ToInt32((App.ScreenWidth * 3.5) / 100) + 1;
			}

			GameName.Text = Brain_O.Localization.Localizator.Localize("HeaderCellGameName");
			GameName.TextColor = Color.White;
			GameName.FontSize = fontSize + 3;
			// Arguments are iOS, Android, then Windows Phone; null in the last position keeps the
			// platform default font.
			GameName.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
			GameName.HorizontalOptions = LayoutOptions.Start;
			GameName.VerticalOptions = LayoutOptions.Center;
			GameName.HorizontalTextAlignment = TextAlignment.Center;
			GameName.VerticalTextAlignment = TextAlignment.Center;

			ScoreGame.Text = Brain_O.Localization.Localizator.Localize("HeaderCellScoreGame");
			ScoreGame.TextColor = Color.White;
			ScoreGame.FontSize = fontSize + 3;
			ScoreGame.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
			ScoreGame.HorizontalOptions = LayoutOptions.EndAndExpand;
			ScoreGame.VerticalOptions = LayoutOptions.Center;
			ScoreGame.VerticalTextAlignment = TextAlignment.Center;
			ScoreGame.HorizontalTextAlignment = TextAlignment.Center;

			DateLabel.TextColor = Color.White;
			DateLabel.FontSize = fontSize + 3;
			DateLabel.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
			DateLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
			DateLabel.VerticalOptions = LayoutOptions.Center;
			DateLabel.SetBinding(Label.TextProperty, "Key");

			DateLabel.HorizontalTextAlignment = TextAlignment.Center;
			DateLabel.VerticalTextAlignment = TextAlignment.Center;

			// The Start, CenterAndExpand and EndAndExpand options place the three labels at the
			// left edge, middle and right edge of the row.
			View = new StackLayout
			{
				BackgroundColor = Color.FromHex("#78909C"),
				Padding = new Thickness(10, 0),
				Orientation = StackOrientation.Horizontal,

				Children = { GameName, DateLabel,  ScoreGame, },
			};
		}

		public HeaderStatsCell()
		{
			Layout();
		}

	}
}
