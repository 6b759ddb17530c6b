/*
 * Runs a colors memory game. Each level reveals Level random color names one at a time on a 1.25 s
 * timer and records their indexes in Sequence. It then enables the ten color buttons and raises
 * LoadLevelEvent. InputColor checks each tap against Sequence in order. Clearing a level adds 10
 * points and starts the next level after a short pause. A miss clears the round and goes to
 * DisplayScore. Passing level 10 also ends the run in DisplayScore, which saves a non-zero score
 * or offers a retry. The view follows progress through property-change notifications and the three
 * events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Forms;
using System.Threading.Tasks;
using BrainO.Core;
using BrainO.Helpers;
using Brain_O.Localization;
using System.Collections.ObjectModel;
using BrainO.Views;

namespace BrainO.ViewModels
{
    public class ColorsGameViewModel : BaseViewModel
    {
        #region VARIABLES INIT
		/// <summary>
		/// Level is both the current level number and the number of colors revealed in that level.
		/// </summary>
		private int Level;
		/// <summary>
		/// Counter is the index in Sequence of the next tap InputColor expects.
		/// </summary>
		private int Counter;
		/// <summary>
		/// ColorCounter is the 1-based position of the color being revealed. The reveal stops when
		/// it equals Level.
		/// </summary>
		private int ColorCounter;
		private Random rnd;
		/// <summary>
		/// Sequence holds the ColorList indexes revealed this level, in order. It is cleared when a
		/// level ends either way.
		/// </summary>
		private List<int> Sequence;
		/// <summary>
		/// Each cleared level adds 10 points. Dividing by 100 for Progress makes ten cleared levels
		/// give 1.0.
		/// </summary>
		private double TotalScore;
		/// <summary>
		/// ColorsEnabled gates InputColor, so taps made during the reveal or the pauses between
		/// levels are ignored.
		/// </summary>
		private bool ColorsEnabled;

		public event EventHandler RemoveImagesFromCollectionEvent;
		public event EventHandler<LargeImageValidationEventArgs> LoadLevelEvent;
		public event EventHandler<LargeImageValidationEventArgs> ChangeImageOnCollectionEvent;

        private Page Page { get; set; }
        /// <summary>
        /// InputColor compares its argument with indexes into this array, so the numbers callers
        /// pass must follow this order (0 for red through 9 for black).
        /// </summary>
        string[] ColorList = new[] {
            				Localizator.Localize("Red"),
            				Localizator.Localize("Yellow"),
            				Localizator.Localize("Blue"),
            				Localizator.Localize("Green"),
            				Localizator.Localize("Gray"),
            				Localizator.Localize("Pink"),
            				Localizator.Localize("Orange"),
            				Localizator.Localize("Brown"),
            				Localizator.Localize("Purple"),
            				Localizator.Localize("Black"),
            			};

        private ObservableCollection<LargeImageViewTemplate> _stackValidation;
        public ObservableCollection<LargeImageViewTemplate> stackValidation
        {
            get => _stackValidation;
            set 
            {
                _stackValidation = value;
                OnPropertyChanged("stackValidation");
            }
        }

        #endregion
        /// <summary>
        /// Starts at level 1 with the color buttons disabled and Play enabled. Play runs through
        /// StartGameCommand, or InitializeGame runs it.
        /// </summary>
        public ColorsGameViewModel(Page page)
        {
            Page = page;
            StartGameCommand = new Command(StartGame);
			rnd = new Random();
			Sequence = new List<int>();
			Level = 1;
			Counter = 0;
			ColorCounter = 1;
			TotalScore = 0;
			Progress = 0;
            ColorsEnabled = false;
			EnableColors (ColorsEnabled);
			LevelDisplayText = Localizator.Localize("ColorsVieModelLevelLbl") +" "+ Level + " !";
			ScoreDisplayText = "0Pts";
			StartGameEnabled = true;
			ColorDisplayText = " ";
			ColorDisplayVisible = true;
            stackValidation = new ObservableCollection<LargeImageViewTemplate>();
        }

        #region Variables

     	protected bool _StartGameEnabled;
		protected bool _ColorDisplayVisible;
		protected double _Progress;
		protected string _LevelDisplayText;
		protected string _ScoreDisplayText;
		protected string _ColorDisplayText;
		protected double _ColorDisplayOpacity;

		protected Command _StartGameCommand;

		protected bool _ColorRedButtonEnabled;
		protected bool _ColorYellowButtonEnabled;
		protected bool _ColorBlueButtonEnabled;
		protected bool _ColorGreenButtonEnabled;
		protected bool _ColorGrayButtonEnabled;
		protected bool _ColorPinkButtonEnabled;
		protected bool _ColorOrangeButtonEnabled;
		protected bool _ColorBrownButtonEnabled;
		protected bool _ColorPurpleButtonEnabled;
		protected bool _ColorBlackButtonEnabled;

		public bool StartGameEnabled
		{
			get { return _StartGameEnabled; }
			set 
			{
				_StartGameEnabled = value;
				OnPropertyChanged ("StartGameEnabled");
			}
		}

		public bool ColorDisplayVisible
		{
			get { return _ColorDisplayVisible; }
			set 
			{
				_ColorDisplayVisible = value;
				OnPropertyChanged ("ColorDisplayVisible");
			}
		}

		public double Progress
		{
			get { return _Progress; }
			set 
			{
				_Progress = value;
				OnPropertyChanged ("Progress");
			}
		}

		public string LevelDisplayText
		{
			get { return _LevelDisplayText; }
			set 
			{
				_LevelDisplayText = value;
				OnPropertyChanged ("LevelDisplayText");
			}
		}

		public string ScoreDisplayText
		{
			get { return _ScoreDisplayText; }
			set 
			{
				_ScoreDisplayText = value;
				OnPropertyChanged ("ScoreDisplayText");
			}
		}

		public string ColorDisplayText
		{
			get { return _ColorDisplayText; }
			set 
			{
				_ColorDisplayText = value;
				OnPropertyChanged ("ColorDisplayText");
			}
		}

		public double ColorDisplayOpacity
		{
			get { return _ColorDisplayOpacity; }
			set 
			{
				_ColorDisplayOpacity = value;
				OnPropertyChanged ("ColorDisplayOpacity");
			}
		}

		public Command StartGameCommand
		{
			get 
			{
				return _StartGameCommand;
			}
			set 
			{
				_StartGameCommand = value;
				OnPropertyChanged ("StartGameCommand");
			}
		}

		public bool ColorRedButtonEnabled
		{
			get { return _ColorRedButtonEnabled; }
			set 
			{
				_ColorRedButtonEnabled = value;
				OnPropertyChanged ("ColorRedButtonEnabled");
			}
		}

		public bool ColorYellowButtonEnabled
		{
			get { return _ColorYellowButtonEnabled; }
			set 
			{
				_ColorYellowButtonEnabled = value;
				OnPropertyChanged ("ColorYellowButtonEnabled");
			}
		}

		public bool ColorBlueButtonEnabled
		{
			get { return _ColorBlueButtonEnabled; }
			set 
			{
				_ColorBlueButtonEnabled = value;
				OnPropertyChanged ("ColorBlueButtonEnabled");
			}
		}

		public bool ColorGreenButtonEnabled
		{
			get { return _ColorGreenButtonEnabled; }
			set 
			{
				_ColorGreenButtonEnabled = value;
				OnPropertyChanged ("ColorGreenButtonEnabled");
			}
		}

		public bool ColorGrayButtonEnabled
		{
			get { return _ColorGrayButtonEnabled; }
			set 
			{
				_ColorGrayButtonEnabled = value;
				OnPropertyChanged ("ColorGrayButtonEnabled");
			}
		}

		public bool ColorPinkButtonEnabled
		{
			get { return _ColorPinkButtonEnabled; }
			set 
			{
				_ColorPinkButtonEnabled = value;
				OnPropertyChanged ("ColorPinkButtonEnabled");
			}
		}

		public bool ColorOrangeButtonEnabled
		{
			get { return _ColorOrangeButtonEnabled; }
			set 
			{
				_ColorOrangeButtonEnabled = value;
				OnPropertyChanged ("ColorOrangeButtonEnabled");
			}
		}

		public bool ColorBrownButtonEnabled
		{
			get { return _ColorBrownButtonEnabled; }
			set 
			{
				_ColorBrownButtonEnabled = value;
				OnPropertyChanged ("ColorBrownButtonEnabled");
			}
		}

		public bool ColorPurpleButtonEnabled
		{
			get { return _ColorPurpleButtonEnabled; }
			set 
			{
				_ColorPurpleButtonEnabled = value;
				OnPropertyChanged ("ColorPurpleButtonEnabled");
			}
		}

		public bool ColorBlackButtonEnabled
		{
			get { return _ColorBlackButtonEnabled; }
			set 
			{
				_ColorBlackButtonEnabled = value;
				OnPropertyChanged ("ColorBlackButtonEnabled");
			}
		}

        #endregion

        #region Methods
        /// <summary>
		/// Defines what happens when the Play button is clicked..
		/// </summary>
		protected virtual void StartGame()
		{
			// Play is disabled first, so InitializeGame's StartGameEnabled check will not start a
			// second round on top of this one.
			StartGameEnabled = false;
			StartLevel();
		}

        /// <summary>
        /// Initializes the game.
        /// </summary>
        public async void InitializeGame()
        {
			// The tutorial flag is set before awaiting: closing the tutorial makes the page appear
			// again, and that appearing re-enters here and starts the game. A game already running,
			// or over with its score shown, is left as it is.
			if (!App.ColorsGameTutorialShowedUp)
			{
                App.ColorsGameTutorialShowedUp = true;
				await ShowTutorial();
				return;
			}
			if (StartGameEnabled)
			{
				StartGame();
			}
		}

        #region Game mechanics

        /// <summary>
		/// Tries to display an ad, then saves the score if there is one,
		/// otherwise asks the user whether to retry or leave the game.
		/// </summary>
		private async void DisplayScore()
		{
            // The ad attempt is awaited before anything else, so the save or the retry prompt
            // comes only after it.
            await AdsManager.TryDisplayAd();

			// A zero score, which happens only after a miss on level 1, is not saved. Instead the
			// player is asked to retry or leave.
			if (TotalScore > 0)
			{
				// The ScoreHandler is disposed only after Dispatch has completed.
				using(var dataStore = new ScoreHandler(Page)){
					var score = new ScoreModel
					{
						Type = GameType.Colors,
						Score = TotalScore,
						Date = DateTime.Now
					};

					await dataStore.Dispatch(score);
				}
			}
			else
			{
				var displayAlert = Xamarin.Forms.DependencyService.Get<IDisplayAlertService>();
				await displayAlert.ShowAlert("BrainO", Localizator.Localize("TryAgainLegend"),
										   Localizator.Localize("Retry"), Localizator.Localize("LeaveGameAlertExit"),
					(x) =>
					{
						if (x)
						{
							// Retry resets every counter and immediately starts revealing level 1.
							ResetGameIndicators();
						}
						else
						{
							Page.Navigation.PopAsync();
						}
                    });
			}
		}

        /// <summary>
		/// Initializing the level, generating a color randomly,
		/// sending the color names to the text view,
		/// getting the user to memorize the order of colors,
		/// cleaning the screen and setting the level information to ready
		/// and starting to check the every input.
		/// </summary>
		private void StartLevel()
		{
			// Clearing level 10 ends the run; the score is shown and Level reset, but TotalScore
			// is kept until ResetGameIndicators, which Play again calls.
			if (Level > 10)
			{
				DisplayScore();
				Level = 1;
			}
			else
			{
				LevelDisplayText = Localizator.Localize("ColorsVieModelLevelLbl")+" "+Level;
				bool timerStatus = true;
				// Fires every 1250 ms and shows one color per tick. For example, level 3 shows
				// "3-1 <color>", "3-2 <color>" and "3-3 <color>" on three ticks, with the first
				// about 1.25 s after the start.
				Device.StartTimer(new System.TimeSpan(0, 0, 0, 0, 1250), () =>
				{
					// timerStatus becomes false after the Level-th color. That value is returned,
					// which makes Device.StartTimer stop.
					if (timerStatus == true)
					{
						if (ColorDisplayOpacity == 0)
						{
							ColorDisplayOpacity = 1;
						}
						// Each pick is independent, so the same color can appear more than once in
						// a level.
						int index = rnd.Next(0, ColorList.Length);
						ColorDisplayVisible = true;
						ColorDisplayText = " "+Level + "-" + ColorCounter +" "+ ColorList[index] +" ";
						Sequence.Add(index);
						if (ColorCounter == Level)
						{
							// A one-second pause off the UI thread keeps the last color readable.
							// The view update then runs back on the main thread, because the
							// continuation is not on it.
							Task.Run<bool>(() =>
							{
								Thread.Sleep(1000);
								return true;
							}).ContinueWith((x) =>
							{
								Device.BeginInvokeOnMainThread(() =>
								{
									LoadLevelEvent?.Invoke(this, new LargeImageValidationEventArgs{ level = Level }); 

									ColorDisplayText = Localizator.Localize("ColorsViewModelChooseLbl") + "!";
									LevelDisplayText = Localizator.Localize("ColorsVieModelLevelLbl")+" " + Level;
									// Input opens only here, after the full sequence has been
									// shown and LoadLevelEvent has let the view prepare for this
									// level.
									EnableColors(true);
									ColorsEnabled = true;
								});
							});
							timerStatus = false;
						}
						else
						{
							ColorCounter++;
							timerStatus = true; 
						}
					}
					return timerStatus;
				});
			}
		}

        /// <summary>
		/// When a color button is pressed on the screen,
		/// it will automatically check if it's the correct color or not,
		/// if it is, ok, if not, throws an error as incorrect and finishes
		/// the game.
		/// </summary>
		/// <param name="colorChosen">Color Button that the user pressed..</param>
		public void InputColor(int colorChosen)
		{
			if (ColorsEnabled == true)
			{
				int setScore = 10;
				if (Sequence.Count > 0)
				{
					// Taps must follow the reveal order. Counter stays below Sequence.Count
					// because it is reset to 0 as soon as it reaches Level.
					if (colorChosen == Sequence[Counter])
					{
						// The view marks the image at position Counter as correct before Counter
						// moves on.
						ChangeImageOnCollectionEvent.Invoke(this,new LargeImageValidationEventArgs{ type = LargeImageValidationType.Approval, position = Counter });
						LevelDisplayText = Localizator.Localize("ColorsVieModelLevelLbl")+" " + Level + " " + Localizator.Localize("ColorsViewModelCorrectTag");
						Counter++;

						// For example, at level 3 the third correct tap makes Counter 3, which
						// equals Level, so the level is cleared.
						if (Counter == Level)
						{
							TotalScore += setScore;
							// For example, 30 points after three levels gives 0.3.
							Progress = TotalScore / 100;
							ScoreDisplayText = TotalScore + " Pts.";
							ColorsEnabled = false;
							EnableColors(false);

							// All round state is reset before the delayed StartLevel, so the next
							// reveal begins at color 1 with an empty Sequence. After level 10 this
							// makes Level 11, which sends StartLevel to DisplayScore.
							Level++;
							Sequence.Clear();
							Counter = 0;
							ColorCounter = 1;

							ColorDisplayText = Localizator.Localize("ColorsLevelFinalizedMsg");

							RemoveImagesFromCollectionEvent.Invoke(this, null);

							// A 700 ms pause off the UI thread shows the level-finished message
							// before the next level starts.
							Task.Run<bool>(() =>
							{
								Thread.Sleep(700);
								return true;
							}).ContinueWith((x) =>
							{
								Device.BeginInvokeOnMainThread(() =>
								{
									ColorDisplayText = " ";
									LevelDisplayText = Localizator.Localize("ColorsVieModelLevelLbl")+" " + Level;
									StartLevel();
								});
							});
						}
					}
					else
					{
						// A wrong tap ends the run. Input is locked and the round's sequence and
						// counters are cleared, but Level and TotalScore are kept for
						// DisplayScore.
						LevelDisplayText = Localizator.Localize("ColorsVieModelLevelLbl")+" " + Level + " " + Localizator.Localize("ColorsViewModelIncorrectTag");
						ChangeImageOnCollectionEvent.Invoke(this, new LargeImageValidationEventArgs{type = LargeImageValidationType.Incorrect, position = Counter});
						ColorsEnabled = false;
						EnableColors(false);
						Sequence.Clear();
						Counter = 0;
						ColorCounter = 1;
						ColorDisplayText = " ";

						// After 500 ms, so the incorrect mark stays visible, the images are
						// removed on the main thread and the score is shown.
						Task.Run<bool>(() =>
						{
							Thread.Sleep(500);
							return true;
						}).ContinueWith((x) =>
						{
							Device.BeginInvokeOnMainThread(() =>
							{
								RemoveImagesFromCollectionEvent.Invoke(this, null);
								DisplayScore();
							});
						});
					}
				}
			}
		}

        /// <summary>
		/// Clears the game's settings
		/// </summary>
		public void ResetGameIndicators()
		{
			// Mirrors the constructor, except that Play stays disabled and level 1 starts straight
			// away.
			rnd = new Random();
			Level = 1;
			Counter = 0;
			ColorCounter = 1;
			TotalScore = 0;
			Progress = 0;
			ColorsEnabled = false;
			EnableColors(ColorsEnabled);
			LevelDisplayText = Localizator.Localize("ColorsVieModelLevelLbl")+" " + Level + " !";
			ScoreDisplayText = "0Pts";
			StartGameEnabled = false;
			ColorDisplayText = " ";
			ColorDisplayVisible = true;
			StartLevel();
		}

		/// <summary>
		/// Enables button click of the specified color to true.
		/// </summary>
		/// <param name="value"></param>
		private void EnableColors(bool value)
		{
			// All ten color buttons are always toggled together; no single color is enabled on its
			// own.
			ColorRedButtonEnabled = value;
			ColorYellowButtonEnabled = value;
			ColorBlueButtonEnabled = value;
			ColorGreenButtonEnabled = value;
			ColorGrayButtonEnabled = value;
			ColorPinkButtonEnabled = value;
			ColorOrangeButtonEnabled = value;
			ColorBrownButtonEnabled = value;
			ColorPurpleButtonEnabled = value;
			ColorBlackButtonEnabled = value;
		}
		#endregion
		public async Task<bool> ShowTutorial()
		{
			// The returned task completes when the tutorial page calls ShowTutorialFinished, not
			// when the modal push finishes.
			var task = new TaskCompletionSource<bool>();
            var tutorialPage = new ColorsTutorialPage();
            tutorialPage.ShowTutorialFinished = () =>
			{
				task.TrySetResult(true);
			};
			await Page.Navigation.PushModalAsync(tutorialPage);
			return await task.Task;
        }
        #endregion
    }
}
