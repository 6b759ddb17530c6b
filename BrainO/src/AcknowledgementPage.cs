 /*
  * Builds the credits screen: one RelativeLayout holds a stack of labels, a circular icon, a
  * music-credit row and a close button, each placed below the previous one by fractions of the
  * parent height. Event handlers are attached in OnAppearing and detached in OnDisappearing, so
  * taps act only while the page is shown. Closing can play a button sound, then pops the page off
  * the modal stack. Tapping the music credit opens a web address in the device browser.
  */
 using System;
 using System.Resources;
 using ImageCircle.Forms.Plugin.Abstractions;
 using Xamarin.Forms;
 using Xamarin.Forms.Xaml;
 using Brain_O.Localization;

 namespace BrainO 
{
	public class AcknowledgementPage : ContentPage 
	{
		/// <summary>
		/// Sole layout of the page; it becomes Content only at the end of layout(), after every
		/// child has been added with its constraints.
		/// </summary>
		RelativeLayout RelativeMainLayout { get; set; } = new RelativeLayout();
		Label lblBrain { get; set; } = new Label();
		Label lblVersion { get; set; } = new Label();

		CircleImage imgBrain { get; set; } = new CircleImage();

		Label lblDevelopers { get; set; } = new Label();
		Label lblThanks { get; set; } = new Label();
		Label lblTeam { get; set; } = new Label();
		Label lblDesigner { get; set; } = new Label();

		BtnImgRender btnClose { get; set; } = new BtnImgRender();

		/// <summary>
		/// Shared state: layout() attaches it to the song-credit label, and the appearance handlers
		/// subscribe and unsubscribe its Tapped event.
		/// </summary>
		TapGestureRecognizer GestureRecognizerSourceSong { get; set; } = new TapGestureRecognizer();

        public AcknowledgementPage()
		{
			// layout() is async void, so the constructor returns before the font size lookup
			// completes; the page has no Content until that await resumes and the final assignment
			// runs.
			layout ();
       }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

			// Paired with the removals in OnDisappearing, so handlers fire only while the page is
			// on screen and do not pile up across repeated appearances.
			btnClose.Clicked += BtnClose_Clicked;
			GestureRecognizerSourceSong.Tapped += GestureRecognizerSourceSong_Tapped;

        }

		void GestureRecognizerSourceSong_Tapped(object sender, EventArgs e)
		{
            Device.OpenUri(new Uri("http://www.bensound.com/"));
		}

        async void BtnClose_Clicked(object sender, EventArgs e)
        {
			// Detached before any await so a second tap during the sound or the pop cannot start
			// another PopModalAsync; OnDisappearing removes it again, which does nothing for a
			// delegate already removed.
			btnClose.Clicked -= BtnClose_Clicked;

            // The click sound is optional and awaited before popping, so it plays while the page
            // is still shown.
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }

            // Leaves by removing the top modal page, so this page must have been pushed modally.
            await Navigation.PopModalAsync();
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
			btnClose.Clicked -= BtnClose_Clicked;
			GestureRecognizerSourceSong.Tapped -= this.GestureRecognizerSourceSong_Tapped;
        }

		async void layout()
		{
			Title = Localizator.Localize("AcknowledgmentsPageTitle");

			BackgroundImage = "fondo_prizes";

			// The base font size comes from the platform helper, keyed by this page's name; every
			// text element uses it, and the title label adds 7 to it.
			int sizeFont = await DependencyService.Get<IHelperPlataform>().GetFontSize("AcknowledgementPage");
      
            lblBrain.Text = "Brain-O";
            lblBrain.TextColor = Color.Black;
			lblBrain.FontSize = sizeFont + 7;
			lblBrain.VerticalTextAlignment = TextAlignment.Center;
			lblBrain.HorizontalTextAlignment = TextAlignment.Center;
			lblBrain.HorizontalOptions = LayoutOptions.CenterAndExpand;
			lblBrain.VerticalOptions = LayoutOptions.CenterAndExpand;
			// Arial Rounded MT Bold on iOS and Android; on Windows Phone null keeps the platform
			// default font.
			lblBrain.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);


            // The localized prefix and App.Version, separated by one space.
            lblVersion.Text = Localizator.Localize("AcknowledgmentsPageVersion") + " " + App.Version;
			lblVersion.FontSize = sizeFont;
			lblVersion.VerticalTextAlignment = TextAlignment.Center;
			lblVersion.HorizontalTextAlignment = TextAlignment.Center;
			lblVersion.HorizontalOptions = LayoutOptions.CenterAndExpand;
			lblVersion.VerticalOptions = LayoutOptions.CenterAndExpand;
			lblVersion.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);


			imgBrain.Source = "icon_loading";
			// Square request of 20% of screen height, e.g. 200 units on a 1000-unit screen; its
			// RelativeLayout slot below gives it the full width and 15% of the parent height.
			imgBrain.WidthRequest = imgBrain.HeightRequest = (20 * App.ScreenHeight / 100);


			lblThanks.Text = Localizator.Localize("AcknowledgmentsPageThanksColl");
			lblThanks.FontSize = sizeFont;
			lblThanks.VerticalTextAlignment = TextAlignment.Center;
			lblThanks.HorizontalTextAlignment = TextAlignment.Center;
            lblThanks.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);

			lblDevelopers.Text = Localizator.Localize("DevelopersTag");
			lblDevelopers.FontSize = sizeFont;
			lblDevelopers.VerticalTextAlignment = TextAlignment.Center;
			lblDevelopers.HorizontalTextAlignment = TextAlignment.Center;
            lblDevelopers.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);


			// One centered name per row; the \n separators break the text into rows inside the
			// 35%-high slot reserved for it below.
			lblTeam.Text = "Alex Sample \n Jordan Example \nTaylor Placeholder \n Casey Demo \n Morgan Tester \n Riley Dummy \nJamie Mock \n Drew Lane Fictive \nSam Madeup \n Robin Sampler \n Quinn Standin";
			lblTeam.FontSize = sizeFont;
			lblTeam.VerticalTextAlignment = TextAlignment.Center;
			lblTeam.HorizontalTextAlignment = TextAlignment.Center;
            lblTeam.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);


			lblDesigner.Text = Localizator.Localize("DesignerTag") + "\nAvery Lee Sample Person";
			lblDesigner.FontSize = sizeFont;
			lblDesigner.VerticalTextAlignment = TextAlignment.Center;
			lblDesigner.HorizontalTextAlignment = TextAlignment.Center;
            lblDesigner.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);

			// Horizontal row that pairs the localized song text with the tappable author credit,
			// so they center as one unit.
			var SlSongs = new StackLayout();
			SlSongs.Orientation = StackOrientation.Horizontal;

			Label lblSong = new Label();
			lblSong.Text = Localizator.Localize("MusicSweetTag") + " Sweet - ";
            lblSong.FontSize = sizeFont;
			lblSong.VerticalTextAlignment = TextAlignment.Center;
			lblSong.HorizontalTextAlignment = TextAlignment.End;
            lblSong.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);


			var _lblAuthorSong = new UnderlineLabelRender();
			_lblAuthorSong.Text = " Bensound.com";
            _lblAuthorSong.FontSize = sizeFont;
			_lblAuthorSong.VerticalTextAlignment = TextAlignment.Center;
            _lblAuthorSong.HorizontalTextAlignment = TextAlignment.Start;
			_lblAuthorSong.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);

			SlSongs.HorizontalOptions = LayoutOptions.CenterAndExpand;
			lblSong.HorizontalOptions = LayoutOptions.FillAndExpand;
			_lblAuthorSong.HorizontalOptions = LayoutOptions.FillAndExpand;

			SlSongs.Children.Add(lblSong);
			SlSongs.Children.Add(_lblAuthorSong);

			// Only the author label gets the recognizer, so only that part of the row opens the
			// web page.
			_lblAuthorSong.GestureRecognizers.Add(GestureRecognizerSourceSong);

			// Three image states for the custom button: normal, pressed and disabled.
			btnClose.Source = "boton_fb_1";
			btnClose.SourcePress = "boton_fb_press_1";
			btnClose.SourceDisabled = "boton_fb_1_disabled";
			btnClose.Text = Localizator.Localize("CloseTag");
            btnClose.FontSize = sizeFont;
			btnClose.TextColor = Color.White;
            btnClose.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
			btnClose.HorizontalOptions = LayoutOptions.CenterAndExpand;
			btnClose.VerticalOptions = LayoutOptions.CenterAndExpand;
			// These requests match the layout constraints below in proportion (80% width, 8%
			// height), but are measured against App's screen size rather than the parent.
			btnClose.WidthRequest = (80 * App.ScreenWidth / 100);
			btnClose.HeightRequest = 8 * App.ScreenHeight / 100;

			// Each child from here through SlSongs spans the full width at x = 0 (parent.Width -
			// parent.Width is zero) and sits directly under the previous one. Its Y is that view's
			// Y + Height. With a parent 1000 high, the slots run 30–70, 70–110, 110–260, 260–310,
			// 310–360, 360–710, 710–790 and 790–870.
			RelativeMainLayout.Children.Add (lblBrain, 
				Constraint.RelativeToParent ((parent) => {
					return parent.Width - parent.Width;
				}), 
				Constraint.RelativeToParent((parent) => {
					// A 3% top margin starts the chain, and every later Y depends on it.
					return (3 * parent.Height) / 100;
				}), 
				Constraint.RelativeToParent((parent) => {
					return parent.Width;
				}),
                 Constraint.RelativeToParent((parent) =>
                 {
                     return (4 * parent.Height) / 100;
                 })
			);

			RelativeMainLayout.Children.Add (lblVersion, 
				Constraint.RelativeToParent ((parent) => {
					return parent.Width - parent.Width;
				}), 
				Constraint.RelativeToView (lblBrain, (parent, view) => {

					// Reads lblBrain's laid-out bounds, so lblBrain must already be a child when
					// this constraint is added.
					return view.Y + view.Height;
				}),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
                Constraint.RelativeToParent((parent) =>
                {
                    return (4 * parent.Height) / 100;
                })
			);

			RelativeMainLayout.Children.Add (imgBrain, 
				Constraint.RelativeToParent ((parent) => {
					return parent.Width - parent.Width;
				}), 
				Constraint.RelativeToView (lblVersion, (parent, view) => {

					return view.Y + view.Height;
				}),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
                Constraint.RelativeToParent((parent) =>
                {
					return 15 *  parent.Height / 100;
                })
			);

			RelativeMainLayout.Children.Add (lblThanks, 
				Constraint.RelativeToParent ((parent) => {
					return parent.Width - parent.Width;
				}), 
				Constraint.RelativeToView (imgBrain, (parent, view) => {

					return view.Y + view.Height;
				}),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
                Constraint.RelativeToParent((parent) =>
                {
                    return 5 * parent.Height / 100;
                })
			);

			RelativeMainLayout.Children.Add (lblDevelopers, 
				Constraint.RelativeToParent ((parent) => {
					return parent.Width - parent.Width;
				}), 
				Constraint.RelativeToView (lblThanks, (parent, view) => {

					return view.Y + view.Height;
				}),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
                Constraint.RelativeToParent((parent) =>
                {
                    return 5 * parent.Height / 100;
                })
			);

			RelativeMainLayout.Children.Add (lblTeam, 
				Constraint.RelativeToParent ((parent) => {
					return parent.Width - parent.Width;
				}), 
				Constraint.RelativeToView (lblDevelopers, (parent, view) => {

					return view.Y + view.Height;
				}),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
                Constraint.RelativeToParent((parent) =>
                {
                    // The largest slot, 35% of the height, holds the multi-line team list.
                    return 35 * parent.Height / 100;
                })
			);

			RelativeMainLayout.Children.Add (lblDesigner, 
				Constraint.RelativeToParent ((parent) => {
					return parent.Width - parent.Width;
				}), 
				Constraint.RelativeToView (lblTeam, (parent, view) => {

					return view.Y + view.Height;
				}),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
                Constraint.RelativeToParent((parent) =>
                {
                    return 8 * parent.Height / 100;
                })
			);

			RelativeMainLayout.Children.Add (SlSongs, 
				Constraint.RelativeToParent ((parent) => {
					return parent.Width - parent.Width;
				}), 
				Constraint.RelativeToView (lblDesigner, (parent, view) => {

					return view.Y + view.Height;
				}),
				Constraint.RelativeToParent ((parent) => {
					return parent.Width;
				}),
                Constraint.RelativeToParent((parent) =>
                {
                    return 8 * parent.Height / 100;
                })
			);

            // Unlike the chained children, the button is pinned by fixed fractions. An x of 10%
            // with a width of 80% centers it, and a y of 91% with a height of 8% ends it at 99% of
            // the parent height, below the chain's end at 87%.
            RelativeMainLayout.Children.Add (btnClose, 
				Constraint.RelativeToParent ((parent) => {
					return (10 * parent.Width) / 100;
				}), 
				Constraint.RelativeToParent ((parent) => {
					return (91 * parent.Height) / 100;
				}),
				Constraint.RelativeToParent ((parent) => {
					return (80 * parent.Width) / 100;
				}),
                Constraint.RelativeToParent((parent) =>
                {
                    return (8 * parent.Height) / 100;
                })
			);
			// Assigned last, after the awaited font size, so the page shows every element at once.
			Content = RelativeMainLayout;
		}
	}
}
