/*
 * Builds a login screen in code and handles its three actions: a social login through
 * App.FacebookManager, a skip that signs in a default local user, and a help link. Layout creates
 * a RelativeLayout where most views take their Y from the bottom of the view above, so their order
 * on screen follows that chain. Button handlers are attached in OnAppearing and detached in
 * OnDisappearing. Both sign-in paths end the same way: store the user in
 * App.FacebookCurrentUserData, save it through IUserModelManager, set Constants.Strings.UserId,
 * close this modal page, then send a MessagingCenter message whose name is the localized
 * "Login_Msj_Success" text, so subscribers must use that same localized key.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Brain_O.Localization;
using BrainO.Core;

namespace BrainO.Pages
{
	public class LoginPage : ContentPage
	{
		public LoginPage()
		{
			// Layout sets Content and configures every view; the fields already hold their
			// instances, so only their setup happens here.
			Layout(); //implement all design for this view 
            imgAnimLogin.IsVisible = false;
        }

		#region global instances
		private Label FindFriendsLabel { get; set; } = new Label();

		private BtnImgRender FacebookLogin { get; set; } = new BtnImgRender();

		private StackLayout MainLayout { get; set; } = new StackLayout();
		#endregion

		private LargeImage logoImage { get; set; } = new LargeImage();
		private BtnImgRender Login { get; set; } = new BtnImgRender();

		private Label YouCanNotLoginLabel { get; set; } = new Label
		{
		};

		private Label lblRightReserved { get; set; } = new Label
		{
		};

		private ImageLoadingAnimRender imgAnimLogin { get; set; } = new ImageLoadingAnimRender();
		private Image imgHide { get; set; } = new Image();
		private Button skipLoginButton { get; set; } = new Button();

		#region Events
		/// <summary>
		/// Handlers are attached here and removed in OnDisappearing, so each appearance adds each
		/// handler once; without the removal, a page shown again would run each handler twice per
		/// tap.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
            FacebookLogin.Clicked += FacebookLogin_Clicked;
			Login.Clicked += Login_Clicked;
            skipLoginButton.Clicked += SkipLoginButton_Clicked;
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			FacebookLogin.Clicked -= FacebookLogin_Clicked;
			Login.Clicked -= Login_Clicked;
            skipLoginButton.Clicked -= SkipLoginButton_Clicked;
            GC.Collect();
        }

		/// <summary>
		/// Plays the button sound first if App.SoundButtons is on, then tries to sign in only when
		/// a network connection is reported; otherwise it shows a toast.
		/// </summary>
		async void FacebookLogin_Clicked(object sender, EventArgs e)
		{
			if (App.SoundButtons)
				await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
			
			// On a background task this handler is detached, the task sleeps one second, and the
			// handler is attached again, so taps in that window are not handled; the task is not
			// awaited, so the sign-in below starts at once.
			Task.Run(() =>
			{
                FacebookLogin.Clicked -= FacebookLogin_Clicked;
				System.Threading.Thread.Sleep(1000);
				FacebookLogin.Clicked += FacebookLogin_Clicked;
			});
            

			if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
			{
				imgAnimLogin.IsVisible = true;

				var loginResult = await App.FacebookManager.FacebookLogin();
				// A null result means no login came back; the spinner is hidden and nothing is
				// saved or sent.
				if (loginResult == null) { imgAnimLogin.IsVisible = false; return; }

				App.FacebookCurrentUserData = loginResult;
				//SAVE FOR FUTURE LOGINS
				var user = new UserModel
				{
					UserName = loginResult.UserName,
					UserId = loginResult.UserId,
					ImageUrl = loginResult.ImageUrl,
					FBUserToken = loginResult.FBUserToken,
					LastSeen = DateTime.Now
				};
				// The saved UserModel copies the login result's name, id, image and token and
				// stamps LastSeen with the local time.
				DependencyService.Get<IUserModelManager>().saveUser(user);
				Constants.Strings.UserId = loginResult.UserId;

					var token = new User
					{
						Name = user.UserName,
						Token = user.FBUserToken,
						TokenExpirationDate = DateTime.Today,
						Email = string.Empty
					};

				// The modal page is closed before the success message is sent, and the spinner is
				// hidden only after both.
				await this.Navigation.PopModalAsync(true);
				
                MessagingCenter.Send<UserModel>(loginResult, Localizator.Localize("Login_Msj_Success"));
				imgAnimLogin.IsVisible = false;
			}
			else
			{
				await AlertManager.ShowToastCustom(Localizator.Localize("MsjAlertTagWifi"));
			}

		}

        /// <summary>
        /// Signs in without a network: builds a default user marked IsDefaultUser with empty token,
        /// mail and password, and "Brain-O" as both name and id, then follows the same save, close
        /// and message steps as the social login.
        /// </summary>
        private async void SkipLoginButton_Clicked(object sender, EventArgs e)
        {
            imgAnimLogin.IsVisible = true;
            var loginResult = new UserModel
            {
                UserName = "Brain-O",
                ImageUrl = string.Empty,
                IsDefaultUser = true,
                FBUserToken = string.Empty,
                Mail = string.Empty,
                Password = string.Empty,
                LastSeen = DateTime.Now,
                UserId = "Brain-O"
            };
            if (loginResult == null) { return; }

            App.FacebookCurrentUserData = loginResult;
            //SAVE FOR FUTURE LOGINS
            DependencyService.Get<IUserModelManager>().saveUser(loginResult);
            Constants.Strings.UserId = loginResult.UserId;
            await this.Navigation.PopModalAsync(true);

            MessagingCenter.Send<UserModel>(loginResult, Localizator.Localize("Login_Msj_Success"));
            imgAnimLogin.IsVisible = false;
        }

        /// <summary>
        /// Not assigned in this file; Login_Clicked sets its visibility.
        /// </summary>
        Label lblSpaceEnd { get; set; }

        #endregion

        #region Layout
        void Layout()
        {
			// Font size is 3.8 percent of App.ScreenWidth; at a width of 400 this gives 15.2.
			var buttonFontSize = (3.8 * App.ScreenWidth) / 100;

			BackgroundImage = "Aset_1";

			logoImage.Aspect = Aspect.AspectFit;
			logoImage.Source = ImageSource.FromFile("logo_2_A");
			logoImage.HorizontalOptions = LayoutOptions.CenterAndExpand;
			logoImage.VerticalOptions = LayoutOptions.CenterAndExpand;

			FindFriendsLabel.Text = Localizator.Localize("Login_FindFriends_Lbl1") + "\n" + Localizator.Localize("Login_FindFriends_Lbl2");
			FindFriendsLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
			FindFriendsLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
			FindFriendsLabel.HorizontalTextAlignment = TextAlignment.Center;
			FindFriendsLabel.VerticalTextAlignment = TextAlignment.Center;
			FindFriendsLabel.TextColor = Color.White;
			FindFriendsLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            // Device.OnPlatform takes the iOS, Android and Windows Phone values in that order, so
            // the third platform gets null and keeps its default font.
            FindFriendsLabel.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);

            // The four frame names become the spinner's SourceList; the spinner starts hidden and
            // is shown by the handlers while a sign-in runs.
            var files = new System.Collections.Generic.List<string>();
            files.Add("slidecounter_1");
            files.Add("slidecounter_2");
            files.Add("slidecounter_3");
            files.Add("slidecounter_4");

            imgAnimLogin.IsVisible = false;
            imgAnimLogin.SourceList = files;
            imgAnimLogin.Aspect = Aspect.AspectFit;
            // Requested width is 20 percent of the screen width, 80 at a width of 400; the
            // RelativeLayout constraints below also set its bounds.
            imgAnimLogin.WidthRequest = (20 * App.ScreenWidth) / 100;

            FacebookLogin.Text = Localizator.Localize("Login_Facebook_Btn");
			FacebookLogin.FontSize = buttonFontSize;
			FacebookLogin.Image = new FileImageSource { File = "icon_facebook_blanco" };
			FacebookLogin.Source = "boton_fb_1";
			FacebookLogin.SourcePress = "boton_fb_press_1";
            FacebookLogin.SourceDisabled = "boton_fb_1_disabled";
            FacebookLogin.VerticalOptions = LayoutOptions.EndAndExpand;
			FacebookLogin.HorizontalOptions = LayoutOptions.CenterAndExpand;
			FacebookLogin.TextColor = Color.White;
            FacebookLogin.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            Login.Text = Localizator.Localize("Login_Btn");
			Login.Source = "boton_login";
			Login.SourcePress = "boton_login_press";
            Login.SourceDisabled = "boton_fb_1_disabled";
            Login.TextColor = Color.White;
            Login.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            Login.VerticalOptions = LayoutOptions.EndAndExpand;
			Login.HorizontalOptions = LayoutOptions.CenterAndExpand;

            skipLoginButton.Text = Localizator.Localize("SkipLogin");
            skipLoginButton.BackgroundColor = Color.Transparent;
            skipLoginButton.TextColor = Color.White;
            skipLoginButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            skipLoginButton.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);

            YouCanNotLoginLabel.BackgroundColor = Color.FromHex("#64B5F6");
            // Two spans in one label: the first in blue (21, 101, 192), the second in white with a
            // leading space so the two texts stay apart.
            var formattedString = new FormattedString();
            formattedString.Spans.Add(new Span
            {
                Text = Localizator.Localize("Login_YouCantLogin_Label1"),
                ForegroundColor = Color.FromRgba(21, 101, 192, 255)
            });
            formattedString.Spans.Add(new Span
            {
                Text = " " + Localizator.Localize("Login_YouCantLogin_Label2"),
                ForegroundColor = Color.White
            });
            YouCanNotLoginLabel.FormattedText = formattedString;
            YouCanNotLoginLabel.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            YouCanNotLoginLabel.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            // Tapping the label runs AskForHelp_Tapped.
            YouCanNotLoginLabel.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command( () => AskForHelp_Tapped())
            });
            YouCanNotLoginLabel.VerticalTextAlignment = TextAlignment.Center;
            YouCanNotLoginLabel.HorizontalTextAlignment = TextAlignment.Center;

            lblRightReserved.Text = "© "+ Localizator.Localize("Login_RightReserved_Lbl");
            lblRightReserved.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            lblRightReserved.TextColor = Color.White;
            lblRightReserved.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            lblRightReserved.VerticalOptions = LayoutOptions.CenterAndExpand;
            lblRightReserved.HorizontalOptions = LayoutOptions.CenterAndExpand;
            lblRightReserved.VerticalTextAlignment = TextAlignment.Center;
            lblRightReserved.HorizontalTextAlignment = TextAlignment.Center;

            // The Login button is hidden but still added to the layout, and the FacebookLogin and
            // skip buttons take their Y from its bottom.
            Login.IsVisible = false;

            var _layout = new RelativeLayout();
			// The logo sits 17 percent in from the left and 4 percent down, and both its width and
			// height are 40 percent of the parent height, giving a square; for a 400 by 800 parent
			// it is 320 by 320 at (68, 32).
			_layout.Children.Add(logoImage, 
				Constraint.RelativeToParent((parent) => { return parent.Width * 17/100; }),
				Constraint.RelativeToParent((parent) => { return parent.Height * 4 / 100; }),
				Constraint.RelativeToParent((parent) => { return parent.Height * 40/100; }),
				Constraint.RelativeToParent((parent) => { return parent.Height * 40/100; }));

			_layout.Children.Add(FindFriendsLabel,
				Constraint.RelativeToParent((parent) =>
				{
					return parent.Width * 10 / 100;
				}),
				Constraint.RelativeToView(logoImage, (parent, view) =>
				{
					// Starts right under the logo; in the 400 by 800 example that is 32 + 320 =
					// 352, with a height of 80.
					return view.Y + view.Height;
				}),
				Constraint.RelativeToParent((parent) => {
					return parent.Width * 80 / 100; }),
				Constraint.RelativeToParent((parent) => {
					return parent.Height * 10 / 100; }));


            _layout.Children.Add(imgAnimLogin,
             Constraint.RelativeToParent((parent) => { return parent.Width * 30 / 100; }),
            Constraint.RelativeToView(FindFriendsLabel, (parent, view) => { return view.Y + view.Height; }),
             Constraint.RelativeToParent((parent) => { return parent.Width * 40 / 100; }),
             Constraint.RelativeToParent((parent) => { return parent.Height * 5 / 100; }));

            _layout.Children.Add(Login,
					Constraint.RelativeToParent((parent) => { return parent.Width * 40 / 100; }),
                Constraint.RelativeToView(imgAnimLogin, (parent, view) => { return view.Y + view.Height; }),
					Constraint.RelativeToParent((parent) => { return parent.Width * 80 / 100; }),
					Constraint.RelativeToParent((parent) => { return parent.Height * 8 / 100; }));

			_layout.Children.Add(FacebookLogin,
					Constraint.RelativeToParent((parent) => { return parent.Width * 12 / 100; }),
                    Constraint.RelativeToView(Login, (parent, view) => { return view.Y + view.Height; }),
					Constraint.RelativeToParent((parent) => { return parent.Width * 74 / 100; }),
					Constraint.RelativeToParent((parent) => { return parent.Height * 8 / 100; }));

            _layout.Children.Add(skipLoginButton,
                    Constraint.RelativeToParent((parent) => { return parent.Width * 12 / 100; }),
                    Constraint.RelativeToView(Login, (parent, view) => { return view.Y + view.Height + FacebookLogin.Height + 10; }),
                    Constraint.RelativeToParent((parent) => { return parent.Width * 74 / 100; }),
                    Constraint.RelativeToParent((parent) => { return parent.Height * 8 / 100; }));

            _layout.Children.Add(YouCanNotLoginLabel,
					Constraint.RelativeToParent((parent) => { return parent.Width * 5 / 100; }),
					Constraint.RelativeToView(FacebookLogin, (parent, view) => { return view.Y + view.Height + 10 * parent.Height / 100; }),
					Constraint.RelativeToParent((parent) => { return parent.Width * 90 / 100; }),
					Constraint.RelativeToParent((parent) => { return parent.Height * 7 / 100; }));
            
            _layout.Children.Add(lblRightReserved,
                    Constraint.RelativeToParent((parent) => { return parent.Width - parent.Width; }),
                    Constraint.RelativeToParent((parent) => { return parent.Height * 95 / 100; }),
                    Constraint.RelativeToParent((parent) => { return parent.Width; }),
                    Constraint.RelativeToParent((parent) => { return parent.Height * 5 / 100; }));    

            this.Content = _layout;
		}
		#endregion

		/// <summary>
		/// Plays the button sound if enabled, then opens a mailto URI so the system mail app
		/// handles the help request.
		/// </summary>
		private async void AskForHelp_Tapped()
		{
			if (App.SoundButtons)
				await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");

			Device.OpenUri(new Uri("mailto:support@gamesupport.example"));
		}

        #region Event Login Clicked
        /// <summary>
        /// Shows the spinner and disables both login buttons; making the spinner input-transparent
        /// lets taps pass through it to the views underneath.
        /// </summary>
        void Login_Clicked(object sender, EventArgs e)
        {
            imgAnimLogin.IsVisible = true;
            lblSpaceEnd.IsVisible = false;
            Login.IsEnabled = false;
            FacebookLogin.IsEnabled = false;
            imgAnimLogin.InputTransparent = true;
        }
        #endregion

        async System.Threading.Tasks.Task WaitAndExecute(int milisec)
        {
            // Only delays for the given number of milliseconds and returns.
            await System.Threading.Tasks.Task.Delay(milisec);  //MILISECONDS DELAY
        }

		/// <summary>
		/// Hides the spinner, then returns false so the default back navigation still happens.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			imgAnimLogin.IsVisible = false;
			return false;
		}
	}
}
