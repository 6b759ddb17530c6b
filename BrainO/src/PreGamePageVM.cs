/*
 * Backs the screen shown before a game starts. The constructor stores the chosen GameType, creates
 * the start, back and records commands, shows the leaderboard button only when Game Center is
 * available and signed in, and calls layout, which picks a background and localized title per game
 * and scales fonts and buttons from App.ScreenWidth. Start pops this page to reveal the page
 * beneath it, Back removes the page at stack index 1 and pops back, and Records opens the current
 * game's leaderboard. Start and Back share the _canHandleClick flag and a lock on this instance
 * around their sound step.
 */
using BrainO.Constants;
using BrainO.Core;
using Brain_O.Localization;
using System;
using Xamarin.Forms;

using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarinos.GameCenter.Forms;

namespace BrainO
{
    public class PreGamePageVM : BaseViewModel
    {
        #region Models
        /// <summary>
        /// Set only in the constructor; GameSelected gives read-only access, and layout and
        /// RecordsButtonAction branch on it.
        /// </summary>
        private GameType Game { get; set; }

        public GameType GameSelected
        {
            get
            {
                return Game;
            }
        }
        #endregion

        #region Properties
        // Formatting properties
        protected double _ButtonsHeight;
        protected double _ButtonsWidth;
        protected string _BackgroundSource;
        protected string _StartButtonSource;
        protected string _StartButtonSourcePress;
        protected string _StartButtonSourceDisabled;

        // Text properties
        protected string _TextStartButton;
        protected string _TextGameNameLabel;

        // Border
        protected int _FontSizeStartButton;
        protected int _FontSizeCloseButton;
        protected int _FontSizeNameLabel;

        /// <summary>
        /// Assigned only in the constructor, so it reflects the Game Center sign-in state at the
        /// time the page was built.
        /// </summary>
        protected bool _IsVisibleLeaderBoard;

        // Command 
        protected Command _StartGameButtonCommand;
        protected Command _BackButtonCommand;
        protected Command _RecordsButtonCommand;
        #endregion

        #region Internal vars
        /// <summary>
        /// Starts true; Start and Back clear it while their sound plays and set it back afterwards.
        /// </summary>
        protected bool _canHandleClick = true;
        #endregion

        #region Initializers
        public PreGamePageVM(GameType game)
        {
            Game = game;

            StartGameButtonCommand = new Command(StartGameButtonAction);
            BackButtonCommand = new Command(BackButtonAction);
            RecordsButtonCommand = new Command(RecordsButtonAction);

            IsVisibleLeaderBoard = CheckGameCenterAvailable();

            // layout contains no await and runs synchronously, so all values are set before the
            // constructor returns.
            layout();
        }

        // Define the sizes of each element on the view. The whole screen HAVE to be visible.
        public async void layout()
        {
            // A GameType outside these four cases leaves BackgroundSource and TextGameNameLabel
            // null.
            switch (Game)
            {
                case GameType.Math:
                    BackgroundSource = "background_math";
                    TextGameNameLabel = Localizator.Localize("GameMath");
                    break;
                case GameType.Colors:
                    BackgroundSource = "background_colors";
                    TextGameNameLabel = Localizator.Localize("GameColors");
                    break;
                case GameType.Memory:
                    BackgroundSource = "background_memory";
                    TextGameNameLabel = Localizator.Localize("GameMemory");
                    break;
                case GameType.Letter:
                    BackgroundSource = "background_soup";
                    TextGameNameLabel = Localizator.Localize("GameLetter");
                    break;
            }    
            // Start button images and text are the same for every game.
            StartButtonSource = "boton_start_game_empty";
            StartButtonSourcePress = "boton_start_game_press_empty";
            StartButtonSourceDisabled = "boton_start_game_empty_disabled";
            TextStartButton = Localizator.Localize("StartGameButton");
            // Four percent of screen width, rounded to nearest by Convert.ToInt32; the close and
            // name font sizes add 5 and 13. At a width of 360, 14.4 rounds to 14, giving 19 and
            // 27.
            FontSizeStartButton = Convert.ToInt32((App.ScreenWidth * 4) / 100);
            FontSizeCloseButton = FontSizeStartButton + 5;
            FontSizeNameLabel = FontSizeStartButton + 13;
            // At a width of 360 the buttons are 50.4 tall and 230.4 wide.
            ButtonsHeight = App.ScreenWidth * 14 / 100;
            ButtonsWidth = App.ScreenWidth * 64 / 100;
        }
        #endregion

        #region Getters and setters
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
        public string BackgroundSource
        {
            get
            {
                return _BackgroundSource;
            }
            set
            {
                _BackgroundSource = value;
                OnPropertyChanged(nameof(BackgroundSource));
            }
        }
        public string StartButtonSource
        {
            get
            {
                return _StartButtonSource;
            }
            set
            {
                _StartButtonSource = value;
                OnPropertyChanged(nameof(StartButtonSource));
            }
        }
        public string StartButtonSourcePress
        {
            get
            {
                return _StartButtonSourcePress;
            }
            set
            {
                _StartButtonSourcePress = value;
                OnPropertyChanged(nameof(StartButtonSourcePress));
            }
        }
        public string StartButtonSourceDisabled
        {
            get
            {
                return _StartButtonSourceDisabled;
            }
            set
            {
                _StartButtonSourceDisabled = value;
                OnPropertyChanged(nameof(StartButtonSourceDisabled));
            }
        }

        // Text getters & setters
        public string TextStartButton
        {
            get
            {
                return _TextStartButton;
            }
            set
            {
                _TextStartButton = value;
                OnPropertyChanged(nameof(TextStartButton));
            }
        }
        public string TextGameNameLabel
        {
            get
            {
                return _TextGameNameLabel;
            }
            set
            {
                _TextGameNameLabel = value;
                OnPropertyChanged(nameof(TextGameNameLabel));
            }
        }
        public int FontSizeStartButton
        {
            get
            {
                return _FontSizeStartButton;
            }
            set
            {
                _FontSizeStartButton = value;
                OnPropertyChanged(nameof(FontSizeStartButton));
            }
        }
        public int FontSizeCloseButton
        {
            get
            {
                return _FontSizeCloseButton;
            }
            set
            {
                _FontSizeCloseButton = value;
                OnPropertyChanged(nameof(FontSizeCloseButton));
            }
        }
        public int FontSizeNameLabel
        {
            get
            {
                return _FontSizeNameLabel;
            }
            set
            {
                _FontSizeNameLabel = value;
                OnPropertyChanged(nameof(FontSizeNameLabel));
            }
        }
        public bool IsVisibleLeaderBoard
        {
            get
            {
                return _IsVisibleLeaderBoard;
            }
            set
            {
                _IsVisibleLeaderBoard = value;
                OnPropertyChanged(nameof(IsVisibleLeaderBoard));
            }
        }

        public Command StartGameButtonCommand
        {
            get
            {
                return _StartGameButtonCommand;
            }
            set
            {
                _StartGameButtonCommand = value;
                OnPropertyChanged(nameof(StartGameButtonCommand));
            }
        }

        public Command BackButtonCommand
        {
            get
            {
                return _BackButtonCommand;
            }
            set
            {
                _BackButtonCommand = value;
                OnPropertyChanged(nameof(BackButtonCommand));
            }
        }

        public Command RecordsButtonCommand
        {
            get
            {
                return _RecordsButtonCommand;
            }
            set
            {
                _RecordsButtonCommand = value;
                OnPropertyChanged(nameof(RecordsButtonCommand));
            }
        }

        #endregion

        #region Actions
        /// <summary>
        /// Checks the flag, then takes the lock and checks again before clearing it. PopAsync is
        /// not awaited, so the flag is set back as soon as the pop starts; popping this page
        /// reveals the page the menu inserted below it.
        /// </summary>
        public async void StartGameButtonAction()
        {
            if (_canHandleClick)
            {
                lock (this)
                {
                    //double-check
                    if (_canHandleClick)
                    {
                        _canHandleClick = false;
                        if (App.SoundButtons)
                        {
                            // Task.Wait blocks the calling thread while the lock is held, so the
                            // pop starts only after the sound ends, and another thread reaching
                            // the lock waits until then.
                            DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame").Wait();
                        }
                        App.Navigation.PopAsync();
                        _canHandleClick = true;
                    }
                }
            }
            
        }

        /// <summary>
        /// The flag and lock cover only the sound; the removal and pop run after the lock whenever
        /// the first check passed.
        /// </summary>
        public async void BackButtonAction()
        {
            if (_canHandleClick)
            {
                lock (this)
                {
                    //double-check
                    if (_canHandleClick)
                    {
                        _canHandleClick = false;
                        if (App.SoundButtons)
                        {
                            // Same blocking wait as in StartGameButtonAction, inside the lock.
                            DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame").Wait();
                        }
                        _canHandleClick = true;
                    }
                }
                // With the stack built by the menu's game commands, index 1 is the game page
                // placed under this one; removing it first means the awaited pop shows the menu
                // without visiting the game.
                App.Navigation.RemovePage(App.Navigation.NavigationStack[1]);
                await App.Navigation.PopAsync();
            }   
        }

        /// <summary>
        /// True only when Game Center is both available and signed in; the constructor uses it once
        /// to set IsVisibleLeaderBoard.
        /// </summary>
        public bool CheckGameCenterAvailable()
        {
            if (CrossGameCenterManager.Current.IsGameCenterAvailable &&
                CrossGameCenterManager.Current.IsGameCenterLoggedIn)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the sound is inside the SoundButtons check. LogIn is attempted before showing a
        /// board and falls back to a toast when it fails.
        /// </summary>
        public async void RecordsButtonAction()
        {
            if (App.SoundButtons)
            {
                DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame").Wait();
            }

            // When Game Center is unavailable, nothing happens beyond the sound.
            if (CrossGameCenterManager.Current.IsGameCenterAvailable)
            {
                if (await CrossGameCenterManager.Current.LogIn())
                {
                    // Each game maps to its own leaderboard id; any other GameType matches no case
                    // and shows nothing.
                    switch (Game)
                    {
                        case GameType.Math:
                            await CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.MathLeaderboardId);
                            break;
                        case GameType.Colors:
                            await CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.ColorsLeaderboardId);
                            break;
                        case GameType.Memory:
                            await CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.MemoryLeaderboardId);
                            break;
                        case GameType.Letter:
                            await CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.LetterLeaderboardId);
                            break;
                    }
                }
                else
                {
                    await AlertManager.ShowToastCustom("Necesita conectarse al game center");
                }
            }
        }
        #endregion

    }
}
