/*
 * Builds a settings screen that shows the user's photo, name and today's date, and lets the user
 * switch notifications, menu music and button sounds and set the music volume. The constructor
 * loads the user record on a background task, then builds the whole view tree on the main thread.
 * Each switch and the slider is seeded from the matching static setting on App before its handler
 * is attached, and each handler writes the new value back to App and calls the platform sound or
 * notification service. The acknowledgement button opens a modal page, and its click handler is
 * attached in OnAppearing and removed in OnDisappearing.
 */
namespace BrainO
{
	using System;
	using Xamarin.Forms;
	using ImageCircle.Forms.Plugin.Abstractions;
	using System.Threading.Tasks;
	using BrainO.Constants;
	using Brain_O.Localization;
	using BrainO.Views;
	using Xamarinos.LocalNotifications.Interfaces;
	using Xamarinos.LocalNotifications;
public class ConfigurationsPage : ContentPage
{
	/// <summary>
	/// User Information
	/// </summary>
	UserModel user;
	/// <summary>
	/// Called from OnDisappearing; it forwards to the virtual overload with disposing set to true
	/// and then tells the garbage collector not to run a finalizer for this page.
	/// </summary>
	public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only clears this page's own references to its views; the views already placed in Content
        /// stay attached to it. UserImage, slider, btnAcknowledgement and
        /// stackLayoutAcknowledgement are not cleared, so OnAppearing and the switch and slider
        /// handlers, which use only those or the event arguments, still work if the page reappears.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                
                this.lblPhoto = null;
                this.lblName = null;
                this.lblNameSettings = null;
                this.lblUser = null;
				this.lblUserNameSettings = null;
				this.lblLastSeen = null;
				this.lblLastSeenSettings = null;
				this.lblNotifications = null;
				this.lblMusicVolume = null;
				this.lblSilentMusic = null;
				this.switchSilent = null;
				this.lblSoundButtons = null;
				this.switchButtonsSilent = null;
				this.layoutPhoto = null;
				this.layoutName = null;
				this.layoutUserName = null;
				this.layoutLastSeen = null;
				this.layoutNotifications = null;
				this.switchNotifications = null;
				this.layoutMusicVolumeOptions = null;
				this.layoutMusicOptions = null;
				this.layoutMusicButtons = null;
				this.stackLayoutFirst = null;
				this.bxPhoto = null;
				this.bxName = null;
				this.bxUser = null;
				this.bxMail = null;
				this.bxVolume = null;
				this.bxSoundButtons = null;
				this.bxSoundMusic = null;

				this.lblTitleProfile = null;
				this.lblTitleNotifications = null;
				this.lblTitleMusicOptions = null;

				this.stackLayoutProfile = null;
				this.stackLayoutNotifications = null;
				this.stackLayoutMusicOptions = null;
            }
        }
	/// <summary>
	/// Labels
	/// </summary>
	Label lblPhoto { get; set; } = new Label();
	/// <summary>
	/// Round photo shown in the photo row; its source is either a bundled placeholder or the user's
	/// image URL, chosen in layout.
	/// </summary>
	CircleImage UserImage { get; set; } = new CircleImage();
	Label lblName { get; set; } = new Label();
	Label lblNameSettings { get; set; } = new Label();
	Label lblUser { get; set; } = new Label();
	Label lblUserNameSettings { get; set; } = new Label();
	Label lblLastSeen { get; set; } = new Label();
	Label lblLastSeenSettings { get; set; } = new Label();
	Label lblNotifications { get; set; } = new Label();
	Label lblMusicVolume { get; set; } = new Label();
	Label lblSilentMusic { get; set; } = new Label();
	/// <summary>
	/// The three CustomSwitchRender fields are seeded from App settings in layout before their
	/// Toggled handlers are attached.
	/// </summary>
	CustomSwitchRender switchSilent { get; set; } = new CustomSwitchRender();
	Label lblSoundButtons { get; set; } = new Label();
	CustomSwitchRender switchButtonsSilent { get; set; } = new CustomSwitchRender();

	/// <summary>
	/// StackLayout
	/// </summary>
	StackLayout layoutPhoto { get; set; } = new StackLayout { Orientation = StackOrientation.Horizontal };
	StackLayout layoutName { get; set; } = new StackLayout { Orientation = StackOrientation.Horizontal };
	StackLayout layoutUserName { get; set; } = new StackLayout { Orientation = StackOrientation.Horizontal };
	StackLayout layoutLastSeen { get; set; } = new StackLayout { Orientation = StackOrientation.Horizontal };
	StackLayout layoutNotifications { get; set; } = new StackLayout { Orientation = StackOrientation.Horizontal };
	CustomSwitchRender switchNotifications { get; set; } = new CustomSwitchRender();
	StackLayout layoutMusicVolumeOptions { get; set; } = new StackLayout { Orientation = StackOrientation.Horizontal };
	StackLayout layoutMusicOptions { get; set; } = new StackLayout { Orientation = StackOrientation.Horizontal };
	StackLayout layoutMusicButtons { get; set; } = new StackLayout { Orientation = StackOrientation.Horizontal };


	StackLayout stackLayoutFirst { get; set; } = new StackLayout();

	/// <summary>
	/// BoxView
	/// </summary>
	BoxView bxPhoto { get; set; } = new BoxView();
	BoxView bxName { get; set; } = new BoxView();
	BoxView bxUser { get; set; } = new BoxView();
	BoxView bxMail { get; set; } = new BoxView();
	BoxView bxVolume { get; set; } = new BoxView();
	BoxView bxSoundButtons { get; set; } = new BoxView();
	BoxView bxSoundMusic { get; set; } = new BoxView();

	Label lblTitleProfile { get; set; } = new Label();
	Label lblTitleNotifications { get; set; } = new Label();
	Label lblTitleMusicOptions { get; set; } = new Label();

	/// <summary>
	/// IOS / Android - StackLayouts
	/// </summary>
	StackLayout stackLayoutProfile { get; set; } = new StackLayout();
	StackLayout stackLayoutNotifications { get; set; } = new StackLayout();
	StackLayout stackLayoutMusicOptions { get; set; } = new StackLayout();
	StackLayout stackLayoutAcknowledgement { get; set; } = new StackLayout();

	BtnImgRender btnAcknowledgement { get; set; } = new BtnImgRender();

	/// <summary>
	/// Range 0 to 100 matches the integer volume kept in App.Volume and passed to the sound manager
	/// in HandleSliderChangedEvent.
	/// </summary>
	CustomSliderRender slider = new CustomSliderRender()
	{
		Minimum = 0,
		Maximum = 100
	};
	/// <summary>
	/// The user lookup runs on a thread-pool task so the constructor returns at once; the page
	/// shows no content until the continuation posts layout to the main thread, since layout
	/// creates and attaches views.
	/// </summary>
	public ConfigurationsPage()
	{
		Task.Run(() =>
		{
			user = DependencyService.Get<IUserModelManager>().getUser(Strings.UserId);
		}).ContinueWith(x =>
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				layout();
			});
		});
	}
	/// <summary>
	/// Builds and places every view; it reads the user field, so it must run only after the
	/// constructor's lookup has assigned it. The font size is awaited first because every label's
	/// size is derived from it.
	/// </summary>
	async void layout()
	{
		this.BackgroundColor = Color.White;
		Title = Localizator.Localize("ConfigurationPageTitle");

		// All row and title labels use this value plus 2; only the acknowledgement button uses it
		// unchanged.
		int fontSize = await DependencyService.Get<IHelperPlataform>().GetFontSize("ConfigurationPage");
		// Horizontal padding is 6% of the screen width; on a 360-unit-wide screen this gives 21.6
		// units on each side of a row.
		double sidePadding = ((6 * App.ScreenWidth) / 100);
		layoutPhoto.Padding = new Thickness(sidePadding, 0, 0, 0);
		lblPhoto.Text = Localizator.Localize("ConfigurationsPhotoLbl");
		lblPhoto.TextColor = Color.FromHex("#424242");
		lblPhoto.FontSize = fontSize + 2;
		lblPhoto.VerticalOptions = LayoutOptions.Center;
		lblPhoto.HorizontalTextAlignment = TextAlignment.Center;
		lblPhoto.VerticalTextAlignment = TextAlignment.Center;
		layoutPhoto.Children.Add(lblPhoto);

		UserImage.VerticalOptions = LayoutOptions.Center;
		UserImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
		// Width and height are both 7% of the screen height so the image stays a circle; on a
		// 640-unit-tall screen that is 44.8 units.
		UserImage.HeightRequest = UserImage.WidthRequest = ((7 * App.ScreenHeight) / 100);
		UserImage.BorderColor = Color.FromHex("3faff7");
		UserImage.BorderThickness = 1;
		// With no image URL a local placeholder is shown stretched to fill the circle; otherwise
		// the remote image is downloaded and cached for five days.
		if (string.IsNullOrEmpty(user.ImageUrl))
		{
			UserImage.Source = ImageSource.FromFile("icon_loading");
			UserImage.Aspect = Aspect.Fill;
		}
		else
		{
			UserImage.Source = new UriImageSource()
			{
				Uri = new Uri(user.ImageUrl),
				CachingEnabled = true,
				CacheValidity = new TimeSpan(5, 0, 0, 0)
			};
		}
		layoutPhoto.Children.Add(UserImage);

		layoutPhoto.BackgroundColor = Color.White;

		layoutName.Padding = new Thickness(sidePadding, 0, sidePadding, 0);
		lblName.Text = Localizator.Localize("ConfigurationsNameLbl");
		lblName.TextColor = Color.FromHex("#424242");
		lblName.FontSize = fontSize + 2;
		lblName.VerticalOptions = LayoutOptions.Center;
		lblName.HorizontalTextAlignment = TextAlignment.Center;
		lblName.VerticalTextAlignment = TextAlignment.Center;
		layoutName.Children.Add(lblName);

		lblNameSettings.Text = user.UserName;
		lblNameSettings.TextColor = Color.Gray;
		lblNameSettings.FontSize = fontSize + 2;
		lblNameSettings.HorizontalTextAlignment = TextAlignment.Center;
		lblNameSettings.VerticalTextAlignment = TextAlignment.Center;
		lblNameSettings.VerticalOptions = LayoutOptions.Center;
		lblNameSettings.HorizontalOptions = LayoutOptions.CenterAndExpand;
		layoutName.Children.Add(lblNameSettings);

		layoutName.BackgroundColor = Color.White;

		layoutLastSeen.Padding = new Thickness(sidePadding, 0, sidePadding, 0);
		lblLastSeen.Text = Localizator.Localize("ConfigurationsLastSeenLbl");
		lblLastSeen.TextColor = Color.FromHex("#424242");
		lblLastSeen.FontSize = fontSize + 2;
		lblLastSeen.HorizontalOptions = LayoutOptions.Center;
		lblLastSeen.VerticalTextAlignment = TextAlignment.Center;
		layoutLastSeen.Children.Add(lblLastSeen);

		// Shows the date at the moment the page is built, not a value read from the user record.
		lblLastSeenSettings.Text = DateTime.Now.ToShortDateString();
		lblLastSeenSettings.TextColor = Color.Gray;
		lblLastSeenSettings.FontSize = fontSize + 2;
		lblLastSeenSettings.VerticalOptions = LayoutOptions.Center;
		lblLastSeenSettings.HorizontalOptions = LayoutOptions.CenterAndExpand;
		layoutLastSeen.Children.Add(lblLastSeenSettings);

		layoutLastSeen.BackgroundColor = Color.White;

		layoutNotifications.Padding = new Thickness(sidePadding, 0, sidePadding, 0);
		lblNotifications.Text = Localizator.Localize("ConfigurationsNotificationsLbl");
		lblNotifications.TextColor = Color.FromHex("#424242");
		lblNotifications.FontSize = fontSize + 2;
		lblNotifications.HorizontalOptions = LayoutOptions.Center;
		lblNotifications.VerticalTextAlignment =TextAlignment.Center;
		layoutNotifications.Children.Add(lblNotifications);

		// The initial state is set before the Toggled handler is attached on the lines below, so
		// seeding the switch does not trigger the notification registration code.
		switchNotifications.IsToggled = App.Notifications;
		switchNotifications.VerticalOptions = LayoutOptions.Center;
		switchNotifications.HorizontalOptions = LayoutOptions.EndAndExpand;
		layoutNotifications.Children.Add(switchNotifications);

		layoutNotifications.BackgroundColor = Color.White;
		switchNotifications.Toggled += switchNotifications_Toggled;

		layoutMusicVolumeOptions.Padding = new Thickness(sidePadding, 0, sidePadding, 0);
		lblMusicVolume.Text = Localizator.Localize("ConfigurationsMusicVolumeLbl");
		lblMusicVolume.TextColor = Color.FromHex("#424242");
		lblMusicVolume.FontSize = fontSize + 2;
		lblMusicVolume.HorizontalOptions = LayoutOptions.Center;
		lblMusicVolume.VerticalTextAlignment = TextAlignment.Center;
		layoutMusicVolumeOptions.Children.Add(lblMusicVolume);

		// The value is set before ValueChanged is attached, so seeding the slider does not write
		// the volume back or call the sound manager.
		slider.Value = App.Volume;
		slider.WidthRequest = 110;
		slider.BackgroundColor = Color.Transparent;
		slider.VerticalOptions = LayoutOptions.Center;
		slider.HorizontalOptions = LayoutOptions.EndAndExpand;
		// The slider is disabled while silent music is on; switchSilent_Toggled keeps this in step
		// when the switch changes.
		slider.IsEnabled = !App.SilentMusic;
		slider.ValueChanged += HandleSliderChangedEvent;
		layoutMusicVolumeOptions.Children.Add(slider);

		layoutMusicVolumeOptions.BackgroundColor = Color.White;

		layoutMusicOptions.Padding = new Thickness(sidePadding, 0, sidePadding, 0);
		lblSilentMusic.Text = Localizator.Localize("ConfigurationsSilentMusicLbl");
		lblSilentMusic.TextColor = Color.FromHex("#424242");
		lblSilentMusic.FontSize = fontSize + 2;
		lblSilentMusic.HorizontalOptions = LayoutOptions.Center;
		lblSilentMusic.VerticalTextAlignment = TextAlignment.Center;
		layoutMusicOptions.Children.Add(lblSilentMusic);

		// Seeded before its handler is attached, so opening the page does not start or stop the
		// menu music from here.
		switchSilent.IsToggled = App.SilentMusic;
		switchSilent.VerticalOptions = LayoutOptions.Center;
		switchSilent.HorizontalOptions = LayoutOptions.EndAndExpand;
		switchSilent.Toggled += switchSilent_Toggled;
		layoutMusicOptions.Children.Add(switchSilent);

		layoutMusicOptions.BackgroundColor = Color.White;

		layoutMusicButtons.Padding = new Thickness(sidePadding, 0, sidePadding, 0);
		lblSoundButtons.Text = Localizator.Localize("ConfigurationsSoundButtonsLbl");
		lblSoundButtons.TextColor = Color.FromHex("#424242");
		lblSoundButtons.FontSize = fontSize + 2;
		lblSoundButtons.HorizontalOptions = LayoutOptions.Center;
		lblSoundButtons.VerticalTextAlignment= TextAlignment.Center;
		layoutMusicButtons.Children.Add(lblSoundButtons);

		// Seeded before its handler is attached; on opening the page the switch only reflects
		// App.SoundButtons.
		switchButtonsSilent.IsToggled = App.SoundButtons;
		switchButtonsSilent.VerticalOptions= LayoutOptions.Center;
		switchButtonsSilent.HorizontalOptions = LayoutOptions.EndAndExpand;
		switchButtonsSilent.Toggled += switchSoundButtons_Toggled;
		layoutMusicButtons.Children.Add(switchButtonsSilent);

		layoutMusicButtons.BackgroundColor = Color.White;

		stackLayoutFirst.Padding = new Thickness(1, 1, 1, 1);

		// The grey 0.5-unit BoxViews act as separator lines between rows.
		bxPhoto.Color = Color.Gray;
		bxPhoto.HeightRequest = 0.5;

		bxName.Color =Color.Gray;
		bxName.HeightRequest = 0.5;

		bxUser.Color = Color.Gray;
		bxUser.HeightRequest = 0.5;

		bxMail.Color = Color.Gray;
		bxMail.HeightRequest = 0.5;

		bxVolume.Color = Color.Gray;
		bxVolume.HeightRequest = 0.5;

		bxSoundButtons.Color = Color.Gray;
		bxSoundButtons.HeightRequest = 0.5;

		bxSoundMusic.Color = Color.Gray;
		bxSoundMusic.HeightRequest = 0.5;

		lblTitleProfile.Text = Localizator.Localize("ConfigurationsTableProfile");
		lblTitleProfile.FontSize = fontSize + 2;
		lblTitleProfile.HorizontalTextAlignment = TextAlignment.Start;
		lblTitleProfile.VerticalTextAlignment = TextAlignment.Center;
		lblTitleProfile.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
		lblTitleProfile.BackgroundColor = Color.FromHex("#CFD8DC");
		lblTitleProfile.TextColor = Color.FromHex("#78909C");

		lblTitleNotifications.Text = Localizator.Localize("ConfigurationsTableNotifications");
		lblTitleNotifications.FontSize = fontSize + 2;
		lblTitleNotifications.HorizontalTextAlignment = TextAlignment.Start;
		lblTitleNotifications.VerticalTextAlignment = TextAlignment.Center;
		lblTitleNotifications.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
		lblTitleNotifications.BackgroundColor = Color.FromHex("#CFD8DC");
		lblTitleNotifications.TextColor = Color.FromHex("#78909C");

		lblTitleMusicOptions.Text = Localizator.Localize("ConfigurationsTableOptionsMusic");
		lblTitleMusicOptions.FontSize = fontSize + 2;
		lblTitleMusicOptions.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
		lblTitleMusicOptions.BackgroundColor = Color.FromHex("#CFD8DC");
		lblTitleMusicOptions.TextColor = Color.FromHex("#78909C");

		// These requests are set on views that are then added to a RelativeLayout, where the
		// height constraint passed to Children.Add determines each child's final height.
		lblTitleProfile.HeightRequest = ((7 * App.ScreenHeight) / 100);
		lblTitleNotifications.HeightRequest = ((7 * App.ScreenHeight) / 100);
		lblTitleMusicOptions.HeightRequest = ((7 * App.ScreenHeight) / 100);
		layoutPhoto.HeightRequest = ((9 * App.ScreenHeight) / 100);
		layoutName.HeightRequest = ((9 * App.ScreenHeight) / 100);
		layoutLastSeen.HeightRequest = ((9 * App.ScreenHeight) / 100);
		layoutNotifications.HeightRequest = ((9 * App.ScreenHeight) / 100);
		// This later assignment replaces the 7% request set for the same label a few lines above.
		lblTitleMusicOptions.HeightRequest = ((9 * App.ScreenHeight) / 100);
		layoutMusicOptions.HeightRequest = ((9 * App.ScreenHeight) / 100);
		layoutMusicButtons.HeightRequest = ((9 * App.ScreenHeight) / 100);

		// Rows are stacked by hand: each child's Y is taken from the previous child's Y plus its
		// height, so inserting a row means re-pointing the next child's RelativeToView constraint
		// at the new view.
		RelativeLayout _Content = new RelativeLayout();
		// The X constraint always evaluates to 0, so the title sits at the left edge; its width is
		// the full screen width and its height is 6.5% of the screen width, for example 23.4 units
		// on a 360-unit-wide screen.
		_Content.Children.Add(lblTitleProfile, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.Constant(0), Constraint.Constant(App.ScreenWidth), Constraint.Constant((6.5 * App.ScreenWidth) / 100));
		// Placed 1% of the screen height below the profile title, with a height of 8% of the
		// parent's height; for a 600-unit-tall parent that is 48 units.
		_Content.Children.Add(layoutPhoto, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(lblTitleProfile, (parent, view) =>
		{
			return view.Y + view.Height + ((1 * App.ScreenHeight) / 100);
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((8 * parent.Height) / 100);
		}));
		// Separators are 0.1% of the parent's height, so 0.6 units for a 600-unit-tall parent, and
		// sit 1% of the screen height below the row above.
		_Content.Children.Add(bxPhoto, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(layoutPhoto, (parent, view) =>
		{
			return view.Y + view.Height + ((1 * App.ScreenHeight) / 100);
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((0.1 * parent.Height) / 100);
		}));
		// Starts directly under the photo separator with no extra gap, unlike the photo row, which
		// is offset from its title.
		_Content.Children.Add(layoutName, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(bxPhoto, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((8 * parent.Height) / 100);
		}));
		_Content.Children.Add(bxName, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(layoutName, (parent, view) =>
		{
			return view.Y + view.Height + ((1 * App.ScreenHeight) / 100);
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((0.1 * parent.Height) / 100);
		}));
		_Content.Children.Add(layoutLastSeen, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(bxName, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((8 * parent.Height) / 100);
		}));
		// Section titles are 6% of the parent's height and follow the previous row with no gap.
		_Content.Children.Add(lblTitleNotifications, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(layoutLastSeen, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((6 * parent.Height) / 100);
		}));
		_Content.Children.Add(layoutNotifications, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(lblTitleNotifications, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((8 * parent.Height) / 100);
		}));
		lblTitleMusicOptions.HorizontalTextAlignment = TextAlignment.Start;
		lblTitleMusicOptions.HorizontalOptions = LayoutOptions.FillAndExpand;
		lblTitleMusicOptions.VerticalTextAlignment = TextAlignment.Center;
		_Content.Children.Add(lblTitleMusicOptions, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(layoutNotifications, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((6 * parent.Height) / 100);
		}));
		// The volume row follows the music title; the slider's handler is already attached at this
		// point.
		_Content.Children.Add(layoutMusicVolumeOptions, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(lblTitleMusicOptions, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((8 * parent.Height) / 100);
		}));

		_Content.Children.Add(bxVolume, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(layoutMusicVolumeOptions, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((0.1 * parent.Height) / 100);
		}));
		_Content.Children.Add(layoutMusicOptions, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(bxVolume, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((8 * parent.Height) / 100);
		}));

		_Content.Children.Add(bxSoundMusic, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(layoutMusicOptions, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((0.1 * parent.Height) / 100);
		}));
		_Content.Children.Add(layoutMusicButtons, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(bxSoundMusic, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((8 * parent.Height) / 100);
		}));
		// The last separator closes the list under the button sounds row.
		_Content.Children.Add(bxUser, Constraint.RelativeToParent((parent) =>
		{
			return parent.Width - parent.Width;
		}), Constraint.RelativeToView(layoutMusicButtons, (parent, view) =>
		{
			return view.Y + view.Height;
		}), Constraint.RelativeToParent((parent) =>
		{
			return parent.Width;
		}), Constraint.RelativeToParent((parent) =>
		{
			return ((0.1 * parent.Height) / 100);
		}));
		// The acknowledgement block is not chained to the rows above; it is placed at 88% of the
		// parent's height with a height of 10%, so on a short parent it can overlap the lower
		// rows.
		stackLayoutAcknowledgement.Padding = new Thickness(0, 0, 0, 0);
		stackLayoutAcknowledgement.Orientation = StackOrientation.Vertical;
		btnAcknowledgement.Text = "Acknowledgement";
		// Pressed and disabled states use the same image.
		btnAcknowledgement.Source = "boton_start";
		btnAcknowledgement.SourcePress = "boton_start_press";
		btnAcknowledgement.SourceDisabled = "boton_start_press";
		btnAcknowledgement.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
		btnAcknowledgement.TextColor = Color.White;
		btnAcknowledgement.HorizontalOptions = LayoutOptions.CenterAndExpand;
		btnAcknowledgement.VerticalOptions = LayoutOptions.CenterAndExpand;
		btnAcknowledgement.HeightRequest = ((8) * App.ScreenHeight) / 100;
		btnAcknowledgement.WidthRequest = ((90) * App.ScreenWidth) / 100;
		btnAcknowledgement.FontSize = fontSize;
		stackLayoutAcknowledgement.Children.Add(btnAcknowledgement);
		stackLayoutAcknowledgement.VerticalOptions = LayoutOptions.Center;
		stackLayoutAcknowledgement.HorizontalOptions = LayoutOptions.CenterAndExpand;
		_Content.Children.Add(stackLayoutAcknowledgement,
			Constraint.RelativeToParent((parent) => { return parent.Width - parent.Width; }),
			Constraint.RelativeToParent((parent) => { return ((88 * parent.Height) / 100); }),
			Constraint.RelativeToParent((parent) => { return parent.Width; }),
			Constraint.RelativeToParent((parent) => { return ((10 * parent.Height) / 100); }));
		// Assigning Content last shows the finished tree in one step rather than row by row.
		this.Content = _Content;
	}
	/// <summary>
	/// Static, so every instance of this page shares it; both branches of
	/// switchNotifications_Toggled fetch the service again and overwrite it.
	/// </summary>
	public static ILocalNotificationManager LocalNotificationManager { get; set; }
	/// <summary>
	/// Plays the button click only when button sounds are on, then stores the new state in
	/// App.Notifications before touching the notification service. Turning it on registers a
	/// notification dated today at 13:00:00 built from the current year, month and day; turning it
	/// off removes every registered local notification.
	/// </summary>
	async void switchNotifications_Toggled(object sender, ToggledEventArgs e)
	{
		if (App.SoundButtons)
		{
			await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
		}
		App.Notifications = e.Value;
		if (e.Value)
		{
			LocalNotificationManager = DependencyService.Get<ILocalNotificationManager>();
			// RegisterService is called before registering or unregistering notifications on both
			// branches, so the service is set up before it is used.
			if (LocalNotificationManager != null)
			{
				LocalNotificationManager.RegisterService();
			}
			LocalNotificationManager.RegisterLocalNotification(new Notification(
				new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 13, 0, 0),
				"Brain-O",
				Localizator.Localize("ConfigurationsNotificacion"),
				true));
		}
		else
		{
			LocalNotificationManager = DependencyService.Get<ILocalNotificationManager>();
			if (LocalNotificationManager != null)
			{
				LocalNotificationManager.RegisterService();
			}
			LocalNotificationManager.UnRegisterAllNotifications();
		}
	}
	/// <summary>
	/// Runs on every slider movement and stores the integer volume in App.Volume before passing it
	/// to the sound manager. Convert.ToInt32 rounds to the nearest integer and sends halves to the
	/// even neighbour, so 49.5 becomes 50 and 50.5 also becomes 50.
	/// </summary>
	async void HandleSliderChangedEvent(object sender, ValueChangedEventArgs e)
	{
		int integerSliderValue = Convert.ToInt32(e.NewValue);
		App.Volume = integerSliderValue;
		await DependencyService.Get<ISoundManager>().VolumeSounds(integerSliderValue);
	}
	/// <summary>
	/// The click sound depends on App.SoundButtons, which this handler does not change. The slider
	/// is disabled while music is silenced and enabled again when it is not, and App.SilentMusic is
	/// updated before the menu music is stopped or restarted at the current App.Volume.
	/// </summary>
	async void switchSilent_Toggled(object sender, ToggledEventArgs e)
	{
		if (App.SoundButtons)
		{
			await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
		}
		slider.IsEnabled = !e.Value;
		App.SilentMusic = e.Value;
		if (e.Value)
		{
			await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", Strings.SongStatus.stop.ToString(), App.Volume);
		}
		else
		{
			await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", Strings.SongStatus.play.ToString(), App.Volume);
		}
	}
	/// <summary>
	/// The click check reads App.SoundButtons before it is updated. Turning button sounds off
	/// therefore still plays one click, and turning them on plays none until the next tap.
	/// </summary>
	async void switchSoundButtons_Toggled(object sender, ToggledEventArgs e)
	{
		if (App.SoundButtons)
		{
			await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
		}
		App.SoundButtons = e.Value;
	}
	/// <summary>
	/// The button is created by its property initializer, so the handler can be attached here even
	/// if the async layout has not finished yet. Removing a handler that is not attached does
	/// nothing, so the -= then += pair always leaves exactly one subscription.
	/// </summary>
	protected async override void OnAppearing()
	{
		base.OnAppearing();
		// Removed first, since the click handler may have attached it again already, so the
		// handler is attached once.
		btnAcknowledgement.Clicked -= BtnAcknowledgement_Clicked;
		btnAcknowledgement.Clicked += BtnAcknowledgement_Clicked;

		// Starts or stops the menu music each time the page appears, so returning from another
		// page restores the music state stored in App.SilentMusic.
		if (!App.SilentMusic)
		{
			await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", Strings.SongStatus.play.ToString(), App.Volume);
		}
		else
		{
			await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", Strings.SongStatus.stop.ToString(), App.Volume);
		}
	}

	/// <summary>
	/// The handler detaches itself before any await, so further taps while the sound plays or the
	/// modal page opens cannot push a second page. It is attached again here only when
	/// GetIsGestureEvent reports true; otherwise the next OnAppearing attaches it again.
	/// </summary>
	async void BtnAcknowledgement_Clicked(object sender, EventArgs e)
	{
		btnAcknowledgement.Clicked -= BtnAcknowledgement_Clicked;
		if (App.SoundButtons)
		{
			await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
		}
		await Navigation.PushModalAsync(new AcknowledgementPage());
		if (await DependencyService.Get<IHelperPlataform>().GetIsGestureEvent())
		{
			btnAcknowledgement.Clicked += BtnAcknowledgement_Clicked;
		}

	}
	/// <summary>
	/// Detaches the click handler so it is not attached twice when OnAppearing runs again, then
	/// calls Dispose, which clears the page's view references, and requests a garbage collection.
	/// </summary>
	protected override void OnDisappearing()
	{
		base.OnDisappearing();
		btnAcknowledgement.Clicked -= BtnAcknowledgement_Clicked;
		this.Dispose();
		GC.Collect();
	}
}
}
