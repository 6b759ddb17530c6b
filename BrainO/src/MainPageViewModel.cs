/*
 * Drives the main menu. The constructor builds one command per game button and one for
 * disconnecting, loads the stored user for the shared Strings.UserId, and calls layout, which sets
 * localized labels and sizes scaled from App.ScreenWidth. Each game command plays a button sound
 * when App.SoundButtons is set, pushes a pre-game page and slips the game page in beneath it, so
 * popping the pre-game page lands on the game. OnAppearing subscribes to the login success
 * message, restores a saved login or opens the login modal, and starts or stops menu music;
 * OnDisappearing undoes the subscription.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using Brain_O.Localization;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

using BrainO.Constants;
using BrainO.Core;

using Xamarinos.GameCenter.Forms;

namespace BrainO
{
    public class MainPageViewModel : BaseViewModel
    {
        /// <summary>
        /// User record read once in the constructor; CheckIfPreviousLoginExists and OnAppearing
        /// read its fields without a null check, so it must be set before OnAppearing runs.
        /// </summary>
        UserModel user = null;

        #region Properties
        // Formatting properties
        protected double _StackButtonsHeight;
        protected double _ImageLogoDimension;
        protected double _ImageLogoMargin;
        protected Thickness _ImageLogoMarginThickness;
        protected double _ButtonsHeight;
        protected double _ButtonsWidth;
        protected double _DisconnectButtonWidth;

        // Text properties
        protected string _TextDisconnectButton;
        protected string _TextColorButton;
        protected string _TextMathButton;
        protected string _TextImageButton;
        protected string _TextMemoryButton;
        protected string _TextLetterButton;

        protected int _FontSizeButton;

        // Command properties
        protected ICommand _LetterGameCommand;
        protected ICommand _ColorsGameCommand;
        protected ICommand _MathGameCommand;
        protected ICommand _ImageGameCommand;
        protected ICommand _MemoryGameCommand;
        protected ICommand _DisconnectButtonCommand;
        #endregion

        #region Initializers
        public MainPageViewModel()
        {
            ColorsGameCommand = new Command(ColorsGameCommandAction);
            MathGameCommand = new Command(MathGameCommandAction);
            ImageGameCommand = new Command(ImageGameCommandAction);
            MemoryGameCommand = new Command(MemoryGameCommandAction);
            LetterGameCommand = new Command(LetterGameCommandAction);
            DisconnectButtonCommand = new Command(DisconnectButtonCommandAction);

            // The id is read once here, so later changes to Strings.UserId do not reach this
            // field.
            user = DependencyService.Get<IUserModelManager>().getUser(Strings.UserId);

            // layout contains no await, so although it is async void it runs to completion here
            // and every label and size is set before the constructor returns.
            layout();
        }

        // Define the sizes of each element on the view. The whole screen HAVE to be visible.
        public async void layout()
        {
            // Buttons text settings
            TextColorButton = Localizator.Localize("ButtonColorsGame");
            TextMathButton = Localizator.Localize("ButtonMathGame");
            TextImageButton = Localizator.Localize("ButtonImagesGame");
            TextMemoryButton = Localizator.Localize("ButtonMemoryGame");
            // PadRight pads to a total length of 25 with trailing spaces and leaves longer strings
            // unchanged; a 6-character label becomes 6 characters plus 19 spaces. It reads back
            // through TextMemoryButton, so the localized text must be assigned first.
            TextMemoryButton = TextMemoryButton.PadRight(25, ' ');
            // PadLeft adds leading spaces up to 17 characters in total; a 4-character label gains
            // 13 spaces, shifting its visible text within the button.
            TextMathButton = TextMathButton.PadLeft(17, ' ');
            TextLetterButton = Localizator.Localize("ButtonLetterGame");
            // Same left padding, up to 22 characters; it reads back the localized assignment just
            // above.
            TextLetterButton = TextLetterButton.PadLeft(22, ' ');

            TextDisconnectButton = Localizator.Localize("Disconnect_ButtonMP");

            // Three percent of screen width, rounded to the nearest whole number by
            // Convert.ToInt32, minus 2: a width of 360 gives 10.8, rounded to 11, so a font size
            // of 9.
            FontSizeButton = Convert.ToInt32((App.ScreenWidth * 3) / 100) - 2;

            // Sizes are fractions of ScreenWidth even for heights; at a width of 360 the button
            // stack is 388.8 tall and the logo 144 square.
            StackButtonsHeight = App.ScreenWidth * 108 / 100;
            ImageLogoDimension = App.ScreenWidth * 0.4;

            // Set the size of the Logo image
            ImageLogoMargin = App.ScreenWidth * 0.2;

            // Thickness takes left, top, right, bottom, so the logo gets only vertical margins
            // equal to ImageLogoMargin, 72 at a width of 360; ImageLogoMargin must be set before
            // this line.
            ImageLogoMarginThickness = new Thickness(0, ImageLogoMargin, 0, ImageLogoMargin);

            // At a width of 360: buttons 54 by 180, and the disconnect button 331.2 wide.
            ButtonsHeight = App.ScreenWidth * 0.15;
            ButtonsWidth = App.ScreenWidth * 0.5;
            DisconnectButtonWidth = App.ScreenWidth * 0.92;
        }
        #endregion

        #region Getters and Setters
        // Formatting getters & setters

        public double StackButtonsHeight
        {
            get
            {
                return _StackButtonsHeight;
            }
            set
            {
                _StackButtonsHeight = value;
                OnPropertyChanged(nameof(StackButtonsHeight));
            }
        }
        public double ImageLogoDimension
        {
            get
            {
                return _ImageLogoDimension;
            }
            set
            {
                _ImageLogoDimension = value;
                OnPropertyChanged(nameof(ImageLogoDimension));
            }
        }
        public double ImageLogoMargin
        {
            get
            {
                return _ImageLogoMargin;
            }
            set
            {
                _ImageLogoMargin = value;
                OnPropertyChanged(nameof(ImageLogoMargin));
            }
        }
        public Thickness ImageLogoMarginThickness
        {
            get
            {
                return _ImageLogoMarginThickness;
            }
            set
            {
                _ImageLogoMarginThickness = value;
                OnPropertyChanged(nameof(ImageLogoMarginThickness));
            }
        }
        public double ButtonsHeight
        {
            get
            {
                return _ButtonsHeight;
            }
            set
            {
                _ButtonsHeight = value;
                OnPropertyChanged(nameof(ButtonsHeight));
            }
        }
        public double ButtonsWidth
        {
            get
            {
                return _ButtonsWidth;
            }
            set
            {
                _ButtonsWidth = value;
                OnPropertyChanged(nameof(ButtonsWidth));
            }
        }
        public double DisconnectButtonWidth
        {
            get
            {
                return _DisconnectButtonWidth;
            }
            set
            {
                _DisconnectButtonWidth = value;
                OnPropertyChanged(nameof(DisconnectButtonWidth));
            }
        }

        // Text getters & setters

        public string TextDisconnectButton
        {
            get
            {
                return _TextDisconnectButton;
            }
            set
            {
                _TextDisconnectButton = value;
                OnPropertyChanged(nameof(TextDisconnectButton));
            }
        }
        public string TextColorButton
        {
            get
            {
                return _TextColorButton;
            }
            set
            {
                _TextColorButton = value;
                OnPropertyChanged(nameof(TextColorButton));
            }
        }
        public string TextMathButton
        {
            get
            {
                return _TextMathButton;
            }
            set
            {
                _TextMathButton = value;
                OnPropertyChanged(nameof(TextMathButton));
            }
        }
        public string TextImageButton
        {
            get
            {
                return _TextImageButton;
            }
            set
            {
                _TextImageButton = value;
                OnPropertyChanged(nameof(TextImageButton));
            }
        }
        public string TextMemoryButton
        {
            get
            {
                return _TextMemoryButton;
            }
            set
            {
                _TextMemoryButton = value;
                OnPropertyChanged(nameof(TextMemoryButton));
            }
        }
        public string TextLetterButton
        {
            get
            {
                return _TextLetterButton;
            }
            set
            {
                _TextLetterButton = value;
                OnPropertyChanged(nameof(TextLetterButton));
            }
        }
        public int FontSizeButton
        {
            get
            {
                return _FontSizeButton;
            }
            set
            {
                _FontSizeButton = value;
                OnPropertyChanged(nameof(FontSizeButton));
            }
        }

        // Command getters & setters

        public ICommand LetterGameCommand
        {
            get
            {
                return _LetterGameCommand;
            }
            set
            {
                _LetterGameCommand = value;
                OnPropertyChanged(nameof(LetterGameCommand));
            }
        }
        /// <summary>
        /// The sound is awaited before navigating, so the page change waits for the sound task to
        /// finish.
        /// </summary>
        protected async void LetterGameCommandAction()
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("letter");
            }
            await App.Navigation.PushAsync(new PreGamePageXaml(GameType.Letter));  
            // After the push, index 1 is the pre-game page only when the menu is the sole page
            // beneath it; the game page then sits between the menu and the pre-game page, ready to
            // be revealed when the pre-game page is popped.
            App.Navigation.InsertPageBefore(new LetterPage(), App.Navigation.NavigationStack[1]);
        }
        public ICommand ColorsGameCommand
        {
            get
            {
                return _ColorsGameCommand;
            }
            set
            {
                _ColorsGameCommand = value;
                OnPropertyChanged("ColorsGameCommand");
            }
        }
        protected async void ColorsGameCommandAction()
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("colors");
            }
            await App.Navigation.PushAsync(new PreGamePageXaml(GameType.Colors));
            App.Navigation.InsertPageBefore(new Pages.ColorsGamePage(), App.Navigation.NavigationStack[1]);
        }
        public ICommand MathGameCommand
        {
            get
            {
                return _MathGameCommand;
            }
            set
            {
                _MathGameCommand = value;
                OnPropertyChanged("MathGameCommand");
            }
        }
        protected async void MathGameCommandAction()
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("math");
            }
            await App.Navigation.PushAsync(new PreGamePageXaml(GameType.Math));
            App.Navigation.InsertPageBefore(new Pages.MathGamePage(), App.Navigation.NavigationStack[1]);
        }
        public ICommand ImageGameCommand
        {
            get
            {
                return _ImageGameCommand;
            }
            set
            {
                _ImageGameCommand = value;
                OnPropertyChanged("ImageGameCommand");
            }
        }
        protected async void ImageGameCommandAction()
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("images");
            }
            await App.Navigation.PushAsync(new PreGamePageXaml(GameType.Letter));
            App.Navigation.InsertPageBefore(new Pages.ImagesGamePage(), App.Navigation.NavigationStack[1]);
        }
        public ICommand MemoryGameCommand
        {
            get
            {
                return _MemoryGameCommand;
            }
            set
            {
                _MemoryGameCommand = value;
                OnPropertyChanged("MemoryGameCommand");
            }
        }
        protected async void MemoryGameCommandAction()
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("memory");
            }
            await App.Navigation.PushAsync(new PreGamePageXaml(GameType.Memory));
            App.Navigation.InsertPageBefore(new Pages.MemoryGamePage(), App.Navigation.NavigationStack[1]);
        }

        public ICommand DisconnectButtonCommand
        {
            get
            {
                return _DisconnectButtonCommand;
            }
            set
            {
                _DisconnectButtonCommand = value;
                OnPropertyChanged("DisconnectButtonCommand");
            }
        }

        /// <summary>
        /// Only an alert result of 1 followed by a successful Facebook logout goes on; any other
        /// result leaves the session, modal and music unchanged.
        /// </summary>
        protected async void DisconnectButtonCommandAction()
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }

            if (await AlertManager.ShowCustomAlertDisconnectFB(Localizator.Localize("AlertDiscconnectMP")) ==
                1)
            {
                if (await App.FacebookManager.FacebookLogout())
                {
                    // Game Center is logged out only when it is both available and signed in, so
                    // an unavailable service skips this step and the disconnect continues.
                    if (CrossGameCenterManager.Current.IsGameCenterAvailable && CrossGameCenterManager.Current.IsGameCenterLoggedIn)
                    {
                        await CrossGameCenterManager.Current.LogOut();
                    }

                    Strings.UserId = string.Empty;
                    App.FacebookCurrentUserData = null;

                    // With null data, OnLoginSuccess returns at once. This call changes nothing in
                    // the flyout.
                    OnLoginSuccess(null);
                    // PresentLoginModal is async void and not awaited, so the music reset below
                    // starts while the modal push may still be in progress.
                    PresentLoginModal();

                    // Unmutes and sets volume to 100 before starting menu music, so the next login
                    // begins with sound on regardless of the previous settings.
                    App.SilentMusic = false;
                    App.Volume = 100;
                    await DependencyService.Get<ISoundManager>()
                        .PlaySoundMenu("menussound", Strings.SongStatus.play.ToString(), App.Volume);
                }
            }
        }

        #endregion

        #region Internal
        /// <summary>
        /// Runs on the thread pool and unwraps the async lambda to a Task&lt;bool&gt;. A default
        /// user counts as logged in with no token check; a blank name, token, image URL or id gives
        /// false; otherwise the result is whether the Facebook token could be recreated from the
        /// stored token and id.
        /// </summary>
        private Task<bool> CheckIfPreviousLoginExists()
        {
            return Task.Run(async () =>
            {
                if (user.IsDefaultUser)
                {
                    return true;
                }
                if (string.IsNullOrWhiteSpace(user.UserName) ||
                    string.IsNullOrWhiteSpace(user.FBUserToken) ||
                    string.IsNullOrWhiteSpace(user.ImageUrl) ||
                    string.IsNullOrWhiteSpace(user.UserId))
                {
                    return false;
                }
                return await App.FacebookManager.RecreateNativeToken(user.FBUserToken, user.UserId);
            });
        }

        /// <summary>
        /// Handler for the login success message, including the stored user replayed in
        /// OnAppearing. It needs the app's main page to be a MasterDetailPage whose Master is a
        /// FlyOutMenuPage; otherwise an as cast yields null and the call throws.
        /// </summary>
        private void OnLoginSuccess(UserModel data)
        {
            if (data == null)
                return;
            // LogIn is started without await, so the flyout refresh below does not wait for Game
            // Center sign-in.
            if (CrossGameCenterManager.Current.IsGameCenterAvailable)
            {
                CrossGameCenterManager.Current.LogIn();
            }

            (((App.MainApp.MainPage as MasterDetailPage).Master) as Pages.FlyOutMenuPage).UpdateUserInfo();
        }

        /// <summary>
        /// async void, so callers cannot await the modal push or observe its failure.
        /// </summary>
        private async void PresentLoginModal()
        {
            await App.Navigation.PushModalAsync(new Pages.LoginPage());
        }
        #endregion

        /// <summary>
        /// Subscribes on each appearance while OnDisappearing unsubscribes, keeping one
        /// subscription while the menu is shown. Subscriber and sender both take the message name
        /// from the same localized key, so they match as long as localization returns the same text
        /// at both calls.
        /// </summary>
        public async void OnAppearing()
        {
            MessagingCenter.Subscribe<UserModel>(this, Localizator.Localize("Login_Msj_Success"), OnLoginSuccess);
            // The login check runs only when the app is not already logged in; the music step
            // below runs either way.
            if (!App.IsLoggedIn)
            {
                var hasPreviousLogin = await CheckIfPreviousLoginExists();
                if (!hasPreviousLogin)
                {
                    PresentLoginModal();
                }
                else
                {
                    // Stored as current user data before the message is sent, so handlers see it
                    // already set.
                    App.FacebookCurrentUserData = user;
                    // Sent after the Subscribe above. This instance receives its own message and
                    // runs OnLoginSuccess with the stored user.
                    MessagingCenter.Send<UserModel>(user, Localizator.Localize("Login_Msj_Success"));
                }
            }

            // SilentMusic chooses between stopping and playing the menu track, each at App.Volume.
            if (App.SilentMusic)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound",
                Strings.SongStatus.stop.ToString(), App.Volume);
            }
            else
            {
                await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound",
                Strings.SongStatus.play.ToString(), App.Volume);
            }
        }

        /// <summary>
        /// Drops the login subscription first, so a message sent while the menu is hidden is not
        /// handled here. Music is stopped only when SilentMusic is set; otherwise the menu track
        /// keeps playing.
        /// </summary>
        public async void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<UserModel>(this, Localizator.Localize("Login_Msj_Success"));
            if (App.SilentMusic)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound",
                Strings.SongStatus.stop.ToString(), App.Volume);
            }
        }
    }
}
