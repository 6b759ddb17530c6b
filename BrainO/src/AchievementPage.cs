/*
 * Shows one user achievement as a page: the constructor stores the achievement and starts an
 * asynchronous layout that picks the image, title, description and game name from its type.
 * Handlers for the Close and Share buttons are attached in OnAppearing and detached in
 * OnDisappearing. OnDisappearing then invokes the AchievementShownFinished callback and disposes
 * the page, which nulls the control references. The Game name set during layout is later reused in
 * the share message, so layout must run before sharing.
 */
using Brain_O;
using Brain_O.Localization;
using Plugin.Connectivity;
using System;
using Xamarin.Forms;


namespace BrainO
{
	public class AchievementPage : ContentPage, IDisposable
	{
		/// <summary>
		/// The achievement being shown; its Type selects the image, texts and Game name in both
		/// layout and the share handler.
		/// </summary>
		UserAchievement achievementType;
		Label lblNowYouHave { get; set; } = new Label();
		RelativeLayout MainRelativeLayout { get; set; } = new RelativeLayout();
		LargeImage imgAchievement { get; set; } = new LargeImage();
		Label lblTitleGame { get; set; } = new Label();
		Label lblDescriptionTitle { get; set; } = new Label();
		BtnImgRender btnShareInFacebook { get; set; } = new BtnImgRender();
		BtnImgRender btnClose { get; set; } = new BtnImgRender();
		/// <summary>
		/// Localized game name filled in by layout and placed between the post text and the tag in
		/// the shared message.
		/// </summary>
		string Game = "";

		/// <summary>
		/// layout is async void, so the constructor returns before Content is set; the controls are
		/// filled only after the font-size lookup completes.
		/// </summary>
		public AchievementPage(UserAchievement type)
		{
			achievementType = type;
			layout();
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Nulls the control fields only when called with true. It does not remove them from
		/// MainRelativeLayout. After this, OnAppearing would dereference a null btnClose, so the
		/// page is not meant to appear again.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				lblNowYouHave = null;
				MainRelativeLayout = null;
				imgAchievement = null;
				lblTitleGame = null;
				lblDescriptionTitle = null;
				btnShareInFacebook = null;
				btnClose = null;
			}
		}
		/// <summary>
		/// Optional callback run once in OnDisappearing, before the page disposes itself.
		/// </summary>
		public Action AchievementShownFinished { get; set; }
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			btnClose.Clicked += btnClose_Clicked;
			btnShareInFacebook.Clicked += btnShareInFacebook_Clicked;
		}
		/// <summary>
		/// Handlers are removed before the callback and Dispose, because Dispose nulls the buttons
		/// and later unsubscription would fail.
		/// </summary>
		protected override async void OnDisappearing()
		{
			base.OnDisappearing();
			btnClose.Clicked -= btnClose_Clicked;
			btnShareInFacebook.Clicked -= btnShareInFacebook_Clicked;
			if (AchievementShownFinished != null)
				AchievementShownFinished();
			Dispose();
			GC.Collect();
		}

		/// <summary>
		/// Unsubscribes first so a second tap while the sound or the modal pop is awaited cannot
		/// start another PopModalAsync.
		/// </summary>
		async void btnClose_Clicked(object sender, EventArgs e)
		{
			btnClose.Clicked -= btnClose_Clicked;
			if (App.SoundButtons)
				await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
			await Navigation.PopModalAsync();
		}

		async void btnShareInFacebook_Clicked(object sender, EventArgs e)
		{
			if (App.SoundButtons)
				await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
			// With no connection nothing is shared and only a toast is shown.
			if (CrossConnectivity.Current.IsConnected)
			{
				string image = "";
				// Same type-to-image mapping as in layout. A type outside these five cases chooses
				// no image name.
				switch (achievementType.Type)
				{
					case AchievementType.TrueDetective:
						image = "icon_prize_big_3";
						break;
					case AchievementType.MathGladiator:
						image = "icon_prize_big_1";
						break;
					case AchievementType.EideticMaster:
						image = "icon_prize_big_4";
						break;
					case AchievementType.ColorRockStar:
						image = "icon_prize_big_2";
						break;
					case AchievementType.EliteGamer:
						image = "icon_prize_big_6";
						break;
				}
				// Message text is the localized post text, a space, Game, a space and the
				// localized tag.
				await AlertManager.ShowCustomAlertPublishImgFB(Localizator.Localize("AchievementShareFacebookQuestion"), Localizator.Localize("AchievementPostShareInFace") + " " + Game + " " + Localizator.Localize("GameTag"), image);
				GC.Collect();
			}
			else
				await AlertManager.ShowToastCustom(Localizator.Localize("MsjAlertTagWifi"));
		}

		async void layout()
		{
			// Base font size used for every text control below, each with its own offset: +8 for
			// the heading, +10 for the title, +3 and +2 for the buttons, +0 for the description.
			var metricSize = await DependencyService.Get<IHelperPlataform>().GetFontSize("AchievementPage");
			BackgroundImage = "fondo_prize";
			Title = Localizator.Localize("NamePage_Achievement");
			BackgroundColor = Color.FromHex("3faff7");
			lblNowYouHave.Text = Localizator.Localize("NowYouHave1_Lbl") + "\n " + Localizator.Localize("NowYouHave2_Lbl");
			lblNowYouHave.TextColor = Color.Black; 
			lblNowYouHave.FontSize = metricSize + 8;
			lblNowYouHave.HorizontalTextAlignment = TextAlignment.Center;
			imgAchievement.Aspect = Aspect.AspectFit;
			// Each case sets the picture, the title text, the Game name for sharing and the
			// description. An unlisted type leaves all four at their defaults.
			switch (achievementType.Type)
			{
				case AchievementType.TrueDetective:
					imgAchievement.Source = ImageSource.FromFile("icon_prize_big_3");
					lblTitleGame.Text = Localizator.Localize("lbl_TitleGame_TrueDetective");
					Game = Localizator.Localize("GameWhoIs");
					lblDescriptionTitle.Text = Localizator.Localize("Description_AchievementWhoIs_Lbl");
					break;
				case AchievementType.MathGladiator:
					imgAchievement.Source = ImageSource.FromFile("icon_prize_big_1");
					lblTitleGame.Text = Localizator.Localize("lbl_TitleGame_MathGladiator");
					Game = Localizator.Localize("GameMath");
					lblDescriptionTitle.Text = Localizator.Localize("Description_AchievementMath_Lbl");
					break;
				case AchievementType.EideticMaster:
					imgAchievement.Source = ImageSource.FromFile("icon_prize_big_4");
					lblTitleGame.Text = Localizator.Localize("lbl_TitleGame_EideticMaster");
					Game = Localizator.Localize("GameMemory");
					lblDescriptionTitle.Text = Localizator.Localize("Description_AchievementMemory_Lbl");
					break;
				case AchievementType.ColorRockStar:
					imgAchievement.Source = ImageSource.FromFile("icon_prize_big_2");
					lblTitleGame.Text = Localizator.Localize("lbl_TitleGame_ColorRockstar");
					Game = Localizator.Localize("GameColors");
					lblDescriptionTitle.Text = Localizator.Localize("Description_AchievementColors_Lbl");
					break;
				case AchievementType.EliteGamer:
					imgAchievement.Source = ImageSource.FromFile("icon_prize_big_6");
					lblTitleGame.Text = Localizator.Localize("EliteGammer");
					Game = Localizator.Localize("EliteGammer");
					lblDescriptionTitle.Text = Localizator.Localize("Description_AchievementEliteGammer_Lbl");
					break;
			}
			// Square image sized to 35% of screen height, for example 280 units when ScreenHeight
			// is 800.
			imgAchievement.WidthRequest = imgAchievement.HeightRequest = 35 * App.ScreenHeight / 100;
			lblTitleGame.TextColor = Color.Red;
			lblTitleGame.FontSize = metricSize + 10;
			// OnPlatform takes iOS, Android and Windows Phone values in that order; null keeps the
			// default font on the last.
			lblTitleGame.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
			lblTitleGame.HorizontalTextAlignment = TextAlignment.Center;
			lblDescriptionTitle.TextColor = Color.Black; 
			lblDescriptionTitle.FontSize = metricSize;
			// Half the screen width, so long descriptions wrap inside the padded stack.
			lblDescriptionTitle.WidthRequest = 50 * App.ScreenWidth / 100;
			lblDescriptionTitle.HorizontalTextAlignment = TextAlignment.Center;

			btnShareInFacebook.Image = new FileImageSource { File = "icon_facebook_azul" };
			btnShareInFacebook.Text = Localizator.Localize("AchivementShareFacebook_Btn");
			btnShareInFacebook.TextColor = Color.FromHex("#01579B"); 
			btnShareInFacebook.FontSize = metricSize + 3;
			btnShareInFacebook.BackgroundColor = Color.Transparent;
			btnShareInFacebook.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
			btnShareInFacebook.VerticalOptions = LayoutOptions.EndAndExpand;
			btnShareInFacebook.HorizontalOptions = LayoutOptions.CenterAndExpand;
			btnClose.Source = "boton_fb_1";
			btnClose.SourcePress = "boton_fb_press_1";
			btnClose.SourceDisabled = "boton_fb_1_disabled";
			btnClose.Text = Localizator.Localize("CloseTag");
			btnClose.FontSize = metricSize + 2;
			btnClose.TextColor = Color.White;
			btnClose.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
			btnClose.VerticalOptions = LayoutOptions.EndAndExpand;
			btnClose.HorizontalOptions = LayoutOptions.CenterAndExpand;


			StackLayout stack = new StackLayout();
			// Right padding of 20% of screen width keeps the description away from the right edge
			// of its full-width stack.
			stack.Padding = new Thickness(0,0,20 * App.ScreenWidth / 100,0);
			stack.Children.Add(lblDescriptionTitle);

			
			// Width minus width is always 0, so each full-width control starts at the left edge.
			// The heading sits at 4% of the parent height.
			MainRelativeLayout.Children.Add(lblNowYouHave,
			 	Constraint.RelativeToParent((parent) => { return parent.Width - parent.Width; }),
			 	Constraint.RelativeToParent((parent) => { return 4 * parent.Height / 100; }),
				Constraint.RelativeToParent((parent) => { return parent.Width; }),
				Constraint.RelativeToParent((parent) => { return 10 * parent.Height / 100; }));

			// Each following child is placed at the bottom of the previous view, so the controls
			// form a vertical chain.
			MainRelativeLayout.Children.Add(imgAchievement,
			Constraint.RelativeToParent((parent) => { return parent.Width - parent.Width; }),
			Constraint.RelativeToView(lblNowYouHave, (parent, view) => { return view.Y + view.Height; }),
			Constraint.RelativeToParent((parent) => { return parent.Width; }),
			Constraint.RelativeToParent((parent) => { return 35 * parent.Height / 100; }));

			MainRelativeLayout.Children.Add(lblTitleGame,
			Constraint.RelativeToParent((parent) => { return parent.Width - parent.Width; }),
				Constraint.RelativeToView(imgAchievement, (parent, view) => { return view.Y + view.Height; }),
				Constraint.RelativeToParent((parent) => { return parent.Width; }),
				Constraint.RelativeToParent((parent) => { return 10 * parent.Height / 100; }));

			// With a parent height of 1000 the chain runs: heading 40 to 140, image 140 to 490,
			// title 490 to 590, description stack 590 to 740.
			MainRelativeLayout.Children.Add(stack,
			Constraint.RelativeToParent((parent) => { return 10 * parent.Width / 100; }),
				Constraint.RelativeToView(lblTitleGame, (parent, view) => { return view.Y + view.Height; }),
				Constraint.RelativeToParent((parent) => { return parent.Width; }),
				Constraint.RelativeToParent((parent) => { return 15 * parent.Height / 100; }));
			

			// Continuing the example, a 3% gap puts Share at 770 to 850, and Close at 880 to 960.
			MainRelativeLayout.Children.Add(btnShareInFacebook,
				Constraint.RelativeToParent((parent) => { return 10 * parent.Width / 100; }),
				Constraint.RelativeToView(stack, (parent, view) => { return view.Y + view.Height +3 * parent.Height / 100; }),
				Constraint.RelativeToParent((parent) => { return 78 * parent.Width / 100; }),
				Constraint.RelativeToParent((parent) => { return 8 * parent.Height / 100; }));

			// The Close button is 80% of the parent width, slightly wider than the 78% Share
			// button. Both start at 10%.
			MainRelativeLayout.Children.Add(btnClose,
				Constraint.RelativeToParent((parent) => { return 10 * parent.Width / 100; }),
				Constraint.RelativeToView(btnShareInFacebook, (parent, view) => { return view.Y + view.Height +3* parent.Height / 100; }),
				Constraint.RelativeToParent((parent) => { return 80 * parent.Width / 100; }),
				Constraint.RelativeToParent((parent) => { return 8 * parent.Height / 100; }));


			// Content is assigned last, after every child and constraint has been added.
			Content = MainRelativeLayout;
		}
	}
}
