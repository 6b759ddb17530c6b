/*
 * Runs a timed arithmetic quiz in which each question shows two numbers and an operator, and the
 * player taps one of four answer buttons and then confirms it with a separate button.
 * GetRandomValues builds a question and its four shuffled choices, and Answer_Clicked highlights
 * the current pick. ChooseOption_Clicked scores the pick: a correct answer adds points and time
 * and loads the next question, while a wrong one dims that button and lowers what the question is
 * worth. A static Countdown is shared by every instance and by the static pause and resume
 * methods, and it drives the timer label and progress bar through bindings. When it completes,
 * GameOver detaches itself, flags the page and hands the points to a ScoreHandler, and
 * ResetGameIndicators starts a new game.
 */
using BrainO.Extentions;
using BrainO.Helpers;
using BrainO.Pages.MathGameLongPress;
using Brain_O.Localization;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BrainO.Pages
{
    public class MathGamePage : ContentPage
    {
        #region Propiedades

        /// <summary>
        /// Holds the handler only while the using block in ShowAlert runs; the handler is disposed
        /// when that block ends.
        /// </summary>
        private ScoreHandler scoreHandler;
        /// <summary>
        /// Chosen at random from values for each question, and used both to pick the formula and as
        /// the operator text shown between the numbers.
        /// </summary>
        private OperationType OperationType { get; set; }

        /// <summary>
        /// Left operand shown to the player. It is kept between questions so the next question can
        /// avoid repeating it, and for division it is overwritten with the dividend.
        /// </summary>
        double FirstNumber { get; set; }

        /// <summary>
        /// Right operand; for division it is overwritten with the divisor, which is the first
        /// operand's original draw.
        /// </summary>
        double SecondNumber { get; set; }

        /// <summary>
        /// Correct answer for the current question, rounded to two decimals and compared exactly
        /// with the parsed text of the submitted button.
        /// </summary>
        double Result { get; set; }
        /// <summary>
        /// Running score of the game, shown in LabelPoints and sent as the score when the countdown
        /// completes.
        /// </summary>
        double Points { get; set; }
        /// <summary>
        /// Count of correctly answered questions; ResetGameIndicators sets it back to 0.
        /// </summary>
        int Round = 0;
        /// <summary>
        /// Start value handed to the countdown in OnAppearing and in ResetGameIndicators.
        /// </summary>
        int AmountTime { get; set; } = 70;
        Label GameTitleLabel { get; set; } = new Label();
        Label TimerLabel { get; set; } = new Label();
        BtnImgRender StartGameButton { get; set; } = new BtnImgRender();
        StackLayout MainLayout { get; set; } = new StackLayout();
        Label Number1Label { get; set; } = new Label();
        Label Number2Label { get; set; } = new Label();
        Label OperationLabel { get; set; } = new Label();
        Label QuestionMarkLabel { get; set; } = new Label();
        StackLayout QuestionGrid { get; set; } = new StackLayout();
        Grid AnswersGrid { get; set; } = new Grid();
        BtnImgRender Answer1 { get; set; } = new BtnImgRender();
        BtnImgRender Answer2 { get; set; } = new BtnImgRender();
        BtnImgRender Answer3 { get; set; } = new BtnImgRender();
        BtnImgRender Answer4 { get; set; } = new BtnImgRender();
        BlurView BlurView { get; set; } = new BlurView();
        StackLayout OrderQuestionGrid { get; set; } = new StackLayout();
        StackLayout ContainerOrderQuestionGrid { get; set; } = new StackLayout();
        Image IconBrainO { get; set; } = new Image();
        RoundLabel QuestionLabel { get; set; } = new RoundLabel();
        BtnImgRender ChooseOption { get; set; } = new BtnImgRender();
        StackLayout ContainerAnswer { get; set; } = new StackLayout();
        StackLayout StackPoints { get; set; } = new StackLayout();
        CustomProgressBar ProgressBarPoints { get; set; } = new CustomProgressBar();
        Label LabelPoints { get; set; } = new Label();
        LargeImage MathBackGround { get; set; } = new LargeImage();
        /// <summary>
        /// The correct result and three distractors in shuffled order; index 0 to 3 maps onto
        /// Answer1 to Answer4.
        /// </summary>
        List<double> Answers { get; set; } = new List<double>();
        /// <summary>
        /// Static, so one countdown is shared by every page instance and by the static PauseGame,
        /// UnPauseGame and OnResume.
        /// </summary>
        private static Countdown countdown = new Countdown();
        /// <summary>
        /// Set while the game-over alert is up, so that appearing again does not restart the clock.
        /// </summary>
        private bool isGameOver;
        /// <summary>
        /// Button the player last tapped. It is null until a choice is made and is set back to null
        /// after each correct answer and each new question.
        /// </summary>
        private BtnImgRender SelectedAnswer { get; set; }
        private Frame FrameContainer { get; set; }

        #endregion Propiedades

        #region Inicializadores

        /// <summary>
        /// What a correct answer is worth on the current question: 10 at the start of each
        /// question, minus 2.5 for each wrong submission, so after three misses it is 2.5.
        /// </summary>
        double RoundPoints { get; set; } = 10.0;

        /// <summary>
        /// GetRandomValues runs before Layout so the labels and answer buttons already hold a
        /// question's text when the layout is built.
        /// </summary>
        public MathGamePage()
        {
            this.GetRandomValues();
            this.Layout();
            this.SizeChanged += MathGamePage_SizeChanged;
        }

        /// <summary>
        /// Acts only on the first size change, because it removes itself and does nothing else.
        /// </summary>
        private void MathGamePage_SizeChanged(object sender, EventArgs e)
        {
            SizeChanged -= MathGamePage_SizeChanged;
        }

        #endregion Inicializadores

        #region Dise?o

        /// <summary>
        /// The four operations a question can use; GetRandomValues picks one by index, each with
        /// equal chance.
        /// </summary>
        List<OperationType> values = new List<OperationType>() { OperationType.Addition, OperationType.Division, OperationType.Multiplication, OperationType.Subtract };

        /// <summary>
        /// Async void and started from the constructor, so the constructor returns before the
        /// awaited font sizes arrive. Content is only assigned at the end, once both awaits have
        /// completed.
        /// </summary>
        async void Layout()
        {
            #region CabeceraJuego
            TimerLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;
            TimerLabel.VerticalOptions = LayoutOptions.Center;
            TimerLabel.FontSize = 18;
            // The timer text follows the countdown's RemainTime through CountdownConverter, so no
            // code in this class has to update it.
            TimerLabel.SetBinding(Label.TextProperty, new Binding("RemainTime", converter: new CountdownConverter()));
            TimerLabel.BindingContext = countdown;

            // The progress bar is bound in two-way mode to RemainTimeDouble on the same static
            // countdown.
            ProgressBarPoints.SetBinding(ProgressBar.ProgressProperty, new Binding("RemainTimeDouble", BindingMode.TwoWay));
            ProgressBarPoints.BindingContext = countdown;

            this.Title = Localizator.Localize("MathPageTitle");
            #endregion CabeceraJuego

            // The answer buttons use this platform font size. FontSizePoints below sizes the
            // confirm button, with 5 added.
            int FontSize = await DependencyService.Get<IHelperPlataform>().GetFontSize("MathGame");

            int FontSizePoints = await DependencyService.Get<IHelperPlataform>().GetFontSize("MathGamePage");

            #region Respuestas
            // All four answer buttons get the same setup. frame_math is the plain image and
            // frame_math_press the highlighted one that Answer_Clicked swaps in.
            Answer1.SourceDisabled = "frame_math";
            Answer1.Source = "frame_math";
            Answer1.SourcePress = "frame_math_press";

            Answer1.FontSize = FontSize;
            Answer1.FontAttributes = FontAttributes.Bold;
            Answer1.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            Answer1.VerticalOptions = LayoutOptions.EndAndExpand;
            Answer1.HorizontalOptions = LayoutOptions.CenterAndExpand;
            // Width and height are both 35 percent of the screen width, so the button is square;
            // for a width of 400 this gives 35 * 400 / 100 = 140.
            Answer1.WidthRequest = 35 * App.ScreenWidth / 100;
            Answer1.HeightRequest = 35 * App.ScreenWidth / 100;
            Answer1.TextColor = Color.Black;


            Answer2.SourceDisabled = "frame_math";
            Answer2.Source = "frame_math";
            Answer2.SourcePress = "frame_math_press";

            Answer2.FontSize = FontSize;
            Answer2.FontAttributes = FontAttributes.Bold;
            Answer2.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            Answer2.VerticalOptions = LayoutOptions.EndAndExpand;
            Answer2.HorizontalOptions = LayoutOptions.CenterAndExpand;
            Answer2.WidthRequest = 35 * App.ScreenWidth / 100;
            Answer2.HeightRequest = 35 * App.ScreenWidth / 100;
            Answer2.TextColor = Color.Black;

            Answer3.SourceDisabled = "frame_math";
            Answer3.Source = "frame_math";
            Answer3.SourcePress = "frame_math_press";

            Answer3.FontSize = FontSize;
            Answer3.FontAttributes = FontAttributes.Bold;
            Answer3.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            Answer3.VerticalOptions = LayoutOptions.EndAndExpand;
            Answer3.HorizontalOptions = LayoutOptions.CenterAndExpand;
            Answer3.WidthRequest = 35 * App.ScreenWidth / 100;
            Answer3.HeightRequest = 35 * App.ScreenWidth / 100;
            Answer3.TextColor = Color.Black;

            Answer4.SourceDisabled = "frame_math";
            Answer4.Source = "frame_math";
            Answer4.SourcePress = "frame_math_press";

            Answer4.FontSize = FontSize;
            Answer4.FontAttributes = FontAttributes.Bold;
            Answer4.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            Answer4.VerticalOptions = LayoutOptions.EndAndExpand;
            Answer4.HorizontalOptions = LayoutOptions.CenterAndExpand;
            Answer4.WidthRequest = 35 * App.ScreenWidth / 100;
            Answer4.HeightRequest = 35 * App.ScreenWidth / 100;
            Answer4.TextColor = Color.Black;
            #endregion Respuestas

            #region Preguntas
            IconBrainO.Source = ImageSource.FromFile("icon_loading");
            IconBrainO.HeightRequest = 50;

            Number1Label.FontAttributes = FontAttributes.Bold;
            Number1Label.FontSize = 16;
            OperationLabel.FontAttributes = FontAttributes.Bold;
            OperationLabel.FontSize = 16;
            Number2Label.FontAttributes = FontAttributes.Bold;
            Number2Label.FontSize = 16;
            QuestionMarkLabel.Text = " =";
            QuestionMarkLabel.FontSize = 16;
            QuestionMarkLabel.FontAttributes = FontAttributes.Bold;

            // The question row reads left to right as first number, operator, second number, then
            // " =".
            QuestionGrid.Orientation = StackOrientation.Horizontal;
            QuestionGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;
            QuestionGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
            QuestionGrid.Children.Add(Number1Label);
            QuestionGrid.Children.Add(OperationLabel);
            QuestionGrid.Children.Add(Number2Label);
            QuestionGrid.Children.Add(QuestionMarkLabel);

            FrameContainer = new Frame();
            FrameContainer.Content = QuestionGrid;
            // Negative top and bottom padding pull the question row into the frame's vertical
            // padding, and left and right padding stay at 30.
            FrameContainer.Padding = new Thickness(30, -10, 30, -10);
            FrameContainer.HorizontalOptions = LayoutOptions.Center;
            FrameContainer.OutlineColor = Color.White;
            // Half the screen width, the same width QuestionLabel gets below.
            FrameContainer.WidthRequest = 50 * App.ScreenWidth / 100;


            OrderQuestionGrid.Orientation = StackOrientation.Horizontal;
            OrderQuestionGrid.VerticalOptions = LayoutOptions.CenterAndExpand;
            OrderQuestionGrid.HorizontalOptions = LayoutOptions.CenterAndExpand;

            OrderQuestionGrid.Children.Add(IconBrainO);
            OrderQuestionGrid.Children.Add(FrameContainer);

            ContainerOrderQuestionGrid.BackgroundColor = Color.FromHex("#D1DAE0");
            ContainerOrderQuestionGrid.Children.Add(OrderQuestionGrid);
            ContainerOrderQuestionGrid.Padding = new Thickness(0, 5, 0, 5);


            // QuestionLabel always shows a fixed "?", because the answer is chosen from the
            // buttons rather than shown here.
            QuestionLabel.Text = "?";
            QuestionLabel.WidthRequest = 50 * App.ScreenWidth / 100;
            QuestionLabel.FontAttributes = FontAttributes.Bold;
            QuestionLabel.VerticalTextAlignment = TextAlignment.Center;
            QuestionLabel.HorizontalTextAlignment = TextAlignment.Center;
            QuestionLabel.TextColor = Color.FromHex("#46B0F4");
            QuestionLabel.CornerRadius = 20;
            QuestionLabel.BackgroundBorderColor = Color.White;
            QuestionLabel.BorderColor = Color.FromHex("#D7DBDE");
            QuestionLabel.FontSize = 40;
            QuestionLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;

            #endregion Preguntas

            #region Puntos
            ProgressBarPoints.HorizontalOptions = LayoutOptions.Start;
            // Progress starts full, and ResetGameIndicators sets it back to 1 for each new game.
            ProgressBarPoints.ProgressNumber = 1;

            LabelPoints.HorizontalOptions = LayoutOptions.End;
            LabelPoints.FontAttributes = FontAttributes.Bold;
            LabelPoints.FontSize = 20;

            // The score is built from two spans: the number in larger black text and " Pts." in
            // smaller gray text. ChooseOption_Clicked and ResetGameIndicators rebuild the same two
            // spans whenever the score changes.
            var labelFormattedText = new FormattedString();
            labelFormattedText.Spans.Add(new Span { Text = "0", ForegroundColor = Color.Black, Font = Font.SystemFontOfSize(25) });
            labelFormattedText.Spans.Add(new Span { Text = " Pts.", ForegroundColor = Color.Gray, Font = Font.SystemFontOfSize(14) });

            LabelPoints.FormattedText = labelFormattedText;

            StackPoints.Orientation = StackOrientation.Horizontal;
            StackPoints.VerticalOptions = LayoutOptions.CenterAndExpand;
            StackPoints.HorizontalOptions = LayoutOptions.FillAndExpand;
            StackPoints.Padding = new Thickness(20, 10, 20, 10);

            StackPoints.Children.Add(new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children = {ProgressBarPoints}
            });

            StackPoints.Children.Add(TimerLabel);
            StackPoints.Children.Add(LabelPoints);

            #endregion Puntos

            #region Opciones
            //Items
            ChooseOption.Text = Localizator.Localize("MathPageChoose");
            ChooseOption.Source = "boton_start";
            ChooseOption.SourcePress = "boton_start_press";
            ChooseOption.SourceDisabled = "boton_start_press";
            ChooseOption.FontAttributes = FontAttributes.Bold;
            ChooseOption.FontSize = FontSizePoints + 5;
            ChooseOption.TextColor = Color.White;
            ChooseOption.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            ChooseOption.WidthRequest = 80 * App.ScreenWidth / 100;
            ChooseOption.HeightRequest = 8 * App.ScreenHeight / 100;
            ChooseOption.VerticalOptions = LayoutOptions.EndAndExpand;
            ChooseOption.HorizontalOptions = LayoutOptions.CenterAndExpand;


            //Grid
            AnswersGrid.RowSpacing = 10;
            AnswersGrid.ColumnSpacing = 30;

            // Answer1 to Answer4 fill a two-by-two grid in reading order: top-left, top-right,
            // bottom-left, bottom-right.
            AnswersGrid.Children.Add(Answer1, 0, 0);
            AnswersGrid.Children.Add(Answer2, 1, 0);
            AnswersGrid.Children.Add(Answer3, 0, 1);
            AnswersGrid.Children.Add(Answer4, 1, 1);
            AnswersGrid.VerticalOptions = LayoutOptions.FillAndExpand;

            ContainerAnswer.Spacing = 10;
            ContainerAnswer.Orientation = StackOrientation.Vertical;
            ContainerAnswer.VerticalOptions = LayoutOptions.FillAndExpand;
            ContainerAnswer.Padding = new Thickness(30, 0, 30, 0);
            ContainerAnswer.Children.Add(QuestionLabel);
            ContainerAnswer.Children.Add(AnswersGrid);
            ContainerAnswer.Children.Add(ChooseOption);


            #endregion Opciones

            // From top to bottom this holds the question strip, the timer and points row, and then
            // the answer area.
            MainLayout.BackgroundColor = Color.FromHex("#ECF0F2");
            MainLayout.Children.Add(ContainerOrderQuestionGrid);
            MainLayout.Children.Add(StackPoints);
            MainLayout.Children.Add(ContainerAnswer);
            MainLayout.Padding = new Thickness(0, 0, 0, 5);
            MainLayout.Spacing = 0;
            #region PropiedadesBoton
            GameTitleLabel.Text = Localizator.Localize("GameMath_Title");
            GameTitleLabel.FontSize = 30;
            GameTitleLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;

            StartGameButton.Source = "boton_start_game_empty";
            StartGameButton.SourcePress = "boton_start_game_press_empty";
            StartGameButton.SourceDisabled = "boton_toast";
            StartGameButton.Text = Localizator.Localize("StartGameButton");
            StartGameButton.TextColor = Color.White;
            StartGameButton.FontSize = 25;
            StartGameButton.WidthRequest = 80 * App.ScreenWidth / 100;
            StartGameButton.HeightRequest = 12 * App.ScreenHeight / 100;
            StartGameButton.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            #endregion PropiedadesBoton

            // The root is a Grid, which StartGameButton_Clicked depends on when it casts Content
            // to Grid.
            Grid container = new Grid();
            container.Children.Add(MainLayout);
            Content = container;
            this.AddCloseGameBarButton();
        }
        #endregion Dise?o

        #region Metodos

        /// <summary>
        /// Runs when the countdown completes. Unsubscribing first stops a later completion from
        /// calling GameOver again, and isGameOver keeps OnAppearing from restarting the clock while
        /// the score flow runs.
        /// </summary>
        void GameOver()
        {
            countdown.StopUpdating();
            countdown.Completed -= GameOver;
            isGameOver = true;
            ShowAlert();
        }

        /// <summary>
        /// Static, so code outside the page can freeze the shared countdown.
        /// </summary>
        public static void PauseGame()
        {
            countdown.Pause();
        }

        /// <summary>
        /// Restarts the shared countdown from the time that is left rather than from AmountTime.
        /// </summary>
        public static void UnPauseGame()
        {
            countdown.StartUpdating(countdown.RemainTime, 1);
        }

        /// <summary>
        /// Makes the same call as UnPauseGame, so the countdown carries on from its current
        /// RemainTime.
        /// </summary>
        public static void OnResume()
        {
            countdown.StartUpdating(countdown.RemainTime, 1);
        }

        private void ShowAlert()
        {
            // The body runs on the UI thread, since it shows an ad and passes this page to
            // ScoreHandler.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await AdsManager.TryDisplayAd();
                // The clock is paused after the ad has been awaited and before the score is
                // dispatched.
                PauseGame();

                using (scoreHandler = new ScoreHandler(this))
                {
                    // The score records the game type, the points reached and the local time at
                    // which the game ended.
                    var score = new ScoreModel
                    {
                        Type = GameType.Math,
                        Score = this.Points,
                        Date = DateTime.Now,
                    };

                    await scoreHandler.Dispatch(score);
                }
            });
        }

        /// <summary>
        /// Confirms SelectedAnswer. The guards run in order: no pick, then a dimmed pick, then a
        /// disabled or blank pick. The dimmed check has to come before the disabled one because
        /// Answer_Clicked stores a tap on a disabled button before it returns, and this order gives
        /// a wrong answer tapped again its own message.
        /// </summary>
        private async void ChooseOption_Clicked(object sender, EventArgs e)
        {
            if (App.SoundButtons) await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");

            if (this.SelectedAnswer == null)
            {
                await AlertManager.ShowToastSelectOption(Localizator.Localize("MathChooseOptionAsk"));
                return;
            }

            if (this.SelectedAnswer.Opacity == 0.3)
            {
                await AlertManager.ShowToastSelectOption(Localizator.Localize("MathChooseOptionAnother"));
                return;
            }

            if (!this.SelectedAnswer.IsEnabled || string.IsNullOrWhiteSpace(this.SelectedAnswer.Text))
            {
                await AlertManager.ShowToastSelectOption(Localizator.Localize("MathChooseOptionAsk"));
                return;
            }

            // Tag "1" marks the submitted button. Tags go back to "0" on a correct answer and in
            // GetRandomValues.
            if (this.SelectedAnswer.Id == Answer1.Id)
            {
                Answer1.TextColor = Color.Gray;
                Answer1.Tag = "1";
            }
            else if (this.SelectedAnswer.Id == Answer2.Id)
            {
                Answer2.TextColor = Color.Gray;
                Answer2.Tag = "1";
            }
            else if (this.SelectedAnswer.Id == Answer3.Id)
            {
                Answer3.TextColor = Color.Gray;
                Answer3.Tag = "1";
            }
            else if (this.SelectedAnswer.Id == Answer4.Id)
            {
                Answer4.TextColor = Color.Gray;
                Answer4.Tag = "1";
            }
            // Double.Parse reads text that GetRandomValues wrote with string.Format, and the
            // parsed value is compared exactly with Result.
            if (Double.Parse(this.SelectedAnswer.Text) == Result)
            {
                // Every answer image goes back to the plain frame. Each Source is assigned only
                // when its file differs, so buttons already showing the plain frame are left as
                // they are.
                var fileValueImage1 = ((FileImageSource)Answer1.Source).File;
                var fileValueImage2 = ((FileImageSource)Answer2.Source).File;
                var fileValueImage3 = ((FileImageSource)Answer3.Source).File;
                var fileValueImage4 = ((FileImageSource)Answer4.Source).File;

                if (fileValueImage1 != "frame_math")
                    Answer1.Source = "frame_math";

                if (fileValueImage2 != "frame_math")
                    Answer2.Source = "frame_math";

                if (fileValueImage3 != "frame_math")
                    Answer3.Source = "frame_math";

                if (fileValueImage4 != "frame_math")
                    Answer4.Source = "frame_math";

                // With the pick cleared, the confirm button asks for a new choice until a button
                // of the next question is tapped.
                SelectedAnswer = null;


                Answer1.TextColor = Color.Black;
                Answer2.TextColor = Color.Black;
                Answer3.TextColor = Color.Black;
                Answer4.TextColor = Color.Black;
                Answer1.Tag = "0";
                Answer2.Tag = "0";
                Answer3.Tag = "0";
                Answer4.Tag = "0";

                Answer1.Opacity = 1;
                Answer2.Opacity = 1;
                Answer3.Opacity = 1;
                Answer4.Opacity = 1;


                // Adds what the question is still worth; for example, a correct answer after one
                // miss adds 10 - 2.5 = 7.5.
                Points += RoundPoints;

                var labelFormattedText = new FormattedString();
                // Points uses default number formatting, so a total such as 17.5 is shown with its
                // fraction next to " Pts.".
                labelFormattedText.Spans.Add(new Span { Text = $"{Points}", ForegroundColor = Color.Black, Font = Font.SystemFontOfSize(25) });
                labelFormattedText.Spans.Add(new Span { Text = " Pts.", ForegroundColor = Color.Gray, Font = Font.SystemFontOfSize(14) });

                LabelPoints.FormattedText = labelFormattedText;

                // A correct answer buys one more unit of time: RemainTime goes up by 1, and the
                // countdown restarts from the new value.
                countdown.RemainTime += 1;
                countdown.StartUpdating(countdown.RemainTime, 1);

                Round++;

                // Loads the next question, which also resets RoundPoints, tags, opacity, text
                // colors and enabled state.
                this.GetRandomValues();

            }
            else
            {
                // Disabling keeps the wrong button out of later picks for this question, and its
                // image goes back to the plain frame.
                SelectedAnswer.IsEnabled = false;
                SelectedAnswer.Source = "frame_math";
                // The penalty applies to this question only, because GetRandomValues resets
                // RoundPoints to 10.
                RoundPoints = RoundPoints - 2.5;
                // A miss costs one unit of time, and the countdown restarts from the lowered
                // value.
                countdown.RemainTime -= 1;
                countdown.StartUpdating(countdown.RemainTime, 1);


                // Opacity 0.3 is the marker that the second guard at the top of this method
                // checks.
                if (this.SelectedAnswer.Id == Answer1.Id)
                {
                    Answer1.Opacity = 0.3;
                }
                else if (this.SelectedAnswer.Id == Answer2.Id)
                {
                    Answer2.Opacity = 0.3;
                }
                else if (this.SelectedAnswer.Id == Answer3.Id)
                {
                    Answer3.Opacity = 0.3;
                }
                else if (this.SelectedAnswer.Id == Answer4.Id)
                {
                    Answer4.Opacity = 0.3;
                }
            }
        }

        /// <summary>
        /// Stores the tapped button as the pick, then shows it with the pressed image and shows
        /// every other button with the plain one. A disabled button is stored but gets no
        /// highlight.
        /// </summary>
        private async void Answer_Clicked(object sender, EventArgs e)
        {
            if (App.SoundButtons) await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");

            this.SelectedAnswer = sender as BtnImgRender;
            if (!this.SelectedAnswer.IsEnabled)
                return;

            // Each current image file is read first, so a Source is reassigned only when it would
            // change.
            var fileValueImage1 = ((FileImageSource)Answer1.Source).File;
            var fileValueImage2 = ((FileImageSource)Answer2.Source).File;
            var fileValueImage3 = ((FileImageSource)Answer3.Source).File;
            var fileValueImage4 = ((FileImageSource)Answer4.Source).File;

            if (this.SelectedAnswer.Id == Answer1.Id)
            {
                if (fileValueImage1 != "frame_math_press")
                    Answer1.Source = "frame_math_press";

                if (fileValueImage2 != "frame_math")
                    Answer2.Source = "frame_math";

                if (fileValueImage3 != "frame_math")
                    Answer3.Source = "frame_math";

                if (fileValueImage4 != "frame_math")
                    Answer4.Source = "frame_math";
            }
            else if (this.SelectedAnswer.Id == Answer2.Id)
            {
                if (fileValueImage1 != "frame_math")
                    Answer1.Source = "frame_math";

                if (fileValueImage2 != "frame_math_press")
                    Answer2.Source = "frame_math_press";

                if (fileValueImage3 != "frame_math")
                    Answer3.Source = "frame_math";

                if (fileValueImage4 != "frame_math")
                    Answer4.Source = "frame_math";
            }
            else if (this.SelectedAnswer.Id == Answer3.Id)
            {
                if (fileValueImage1 != "frame_math")
                    Answer1.Source = "frame_math";

                if (fileValueImage2 != "frame_math")
                    Answer2.Source = "frame_math";

                if (fileValueImage3 != "frame_math_press")
                    Answer3.Source = "frame_math_press";

                if (fileValueImage4 != "frame_math")
                    Answer4.Source = "frame_math";
            }
            else if (this.SelectedAnswer.Id == Answer4.Id)
            {
                if (fileValueImage1 != "frame_math")
                    Answer1.Source = "frame_math";

                if (fileValueImage2 != "frame_math")
                    Answer2.Source = "frame_math";

                if (fileValueImage3 != "frame_math")
                    Answer3.Source = "frame_math";

                if (fileValueImage4 != "frame_math_press")
                    Answer4.Source = "frame_math_press";
            }
        }

        /// <summary>
        /// Handlers are attached on every appearance and detached in OnDisappearing, which keeps
        /// them from stacking across appearances.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The navigation bar is hidden and then shown again in the same call, so the net
            // effect is a visible bar with no back button.
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);

            NavigationPage.SetHasNavigationBar(this, true);

            Answer1.Clicked += Answer_Clicked;
            Answer2.Clicked += Answer_Clicked;
            Answer3.Clicked += Answer_Clicked;
            Answer4.Clicked += Answer_Clicked;
            StartGameButton.Clicked += StartGameButton_Clicked;
            this.ChooseOption.Clicked += ChooseOption_Clicked;

            // Each appearance restarts the shared countdown from AmountTime (70), not from the
            // remaining time, unless the game is over and its alert is up.
            if (!isGameOver)
            {
                countdown.totalTime = this.AmountTime;
                countdown.StartUpdating(this.AmountTime, 1);
                // Paired with the removals in OnDisappearing and GameOver.
                countdown.Completed += GameOver;
            }
        }

        /// <summary>
        /// Hides every child of the root Grid except the first. The loop counts down from Count to
        /// 2, so with three children it hides index 2 and then index 1, leaving index 0 visible.
        /// </summary>
        private async void StartGameButton_Clicked(object sender, EventArgs e)
        {
            if (App.SoundButtons) await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");

            var rootGrid = this.Content as Grid;

            for (int i = rootGrid.Children.Count; i > 1; i--)
            {
                rootGrid.Children[i - 1].IsVisible = false;
            }
        }

        /// <summary>
        /// Detaches exactly the handlers OnAppearing attached. The countdown itself is not stopped
        /// here.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            Answer1.Clicked -= Answer_Clicked;
            Answer2.Clicked -= Answer_Clicked;
            Answer3.Clicked -= Answer_Clicked;
            Answer4.Clicked -= Answer_Clicked;
            StartGameButton.Clicked -= StartGameButton_Clicked;
            this.ChooseOption.Clicked -= ChooseOption_Clicked;
            countdown.Completed -= GameOver;
        }

        /// <summary>
        /// Starts a new game on this page. It zeroes the score and round, clears the game-over
        /// flag, restarts the countdown from AmountTime and loads a question.
        /// </summary>
        public void ResetGameIndicators()
        {
            Points = 0;
            Round = 0;
            isGameOver = false;

            // Removing before adding keeps a single earlier GameOver subscription from being
            // doubled.
            countdown.Completed -= GameOver;
            countdown.Completed += GameOver;

            var labelFormattedText = new FormattedString();
            labelFormattedText.Spans.Add(new Span { Text = $"{Points}", ForegroundColor = Color.Black, Font = Font.SystemFontOfSize(25) });
            labelFormattedText.Spans.Add(new Span { Text = " Pts.", ForegroundColor = Color.Gray, Font = Font.SystemFontOfSize(14) });

            LabelPoints.FormattedText = labelFormattedText;

            ProgressBarPoints.ProgressNumber = 1;

            countdown.StartUpdating(AmountTime, 1);


            this.GetRandomValues();
        }

        /// <summary>
        /// Builds one question: it picks an operation, draws two operands, computes Result, and
        /// then adds three distractors and shuffles all four onto the buttons. It also clears all
        /// per-question state on the buttons and resets RoundPoints, so callers need no extra
        /// cleanup.
        /// </summary>
        private void GetRandomValues()
        {
            // Each new question is worth 10 again, which undoes the previous question's penalties.
            RoundPoints = 10.0;
            Random rnd1 = new Random();
            // rnd1 is reused for the quotient in the division case below.
            this.OperationType = values.ElementAt(rnd1.Next(values.Count));

            // Redraws until the first operand is nonzero and differs from the previous question's.
            // Rounding a value in [0, 100) gives 0 to 100, so the operand ends between 1 and 100.
            var lastValue = this.FirstNumber;
            while (this.FirstNumber == 0 || this.FirstNumber == lastValue)
            {
                this.FirstNumber = Math.Round(this.GetRandomNumber(0, 100));
            }

            // The second operand must be nonzero, must differ from the new first operand and must
            // differ from its own previous value.
            lastValue = this.SecondNumber;
            while (this.SecondNumber == 0 || this.SecondNumber == this.FirstNumber || lastValue == this.SecondNumber)
            {
                this.SecondNumber = Math.Round(this.GetRandomNumber(0, 100));
            }

            // The formula is chosen by matching the operation's ToString result against "+", "/",
            // "X" and "-"; OperationLabel shows that same string.
            switch (this.OperationType.ToString())
            {
                case "+":
                    this.Result = this.FirstNumber + this.SecondNumber;
                    break;
                case "/":
                    // Division is rebuilt so the quotient is always a whole number. The divisor is
                    // the first pick and the dividend is that pick times quotient. For example, a
                    // first pick of 7 and quotient = 6 give 42 / 7 = 6. quotient can be 0, which
                    // gives a dividend and a result of 0.
                    int quotient = rnd1.Next(0, 100);
                    var temp = this.FirstNumber;
                    this.FirstNumber = temp * quotient;
                    this.SecondNumber = temp;

                    this.Result = this.FirstNumber / this.SecondNumber;
                    break;
                case "X":
                    this.Result = this.FirstNumber * this.SecondNumber;
                    break;
                // Subtraction must not go below zero. On a negative result the whole question is
                // rebuilt, and the return skips the rest of this call because the recursive call
                // has already filled the buttons. For example, 12 - 40 = -28 triggers a rebuild.
                case "-":
                    this.Result = this.FirstNumber - this.SecondNumber;
                    if (this.Result < 0)
                    {
                        GetRandomValues();
                        return;
                    }
                    break;
            }
            // Result is rounded to two decimal places before any distractor is compared with it.
            this.Result = Math.Round(this.Result, 2);

            this.Answers.Clear();
            this.Answers.Add(this.Result);

            // Each distractor is a whole number drawn within 5 of Result, with the bottom clamped
            // at 0 by GetRandomNumber. It is redrawn until it is nonzero and differs from Result
            // and from the earlier distractors. For Result 3 the draw covers 0 to 8, so the
            // candidates are 1, 2 and 4 to 8.
            double RandomResultAnswer1 = 0;
            while (RandomResultAnswer1 == 0 || RandomResultAnswer1 == this.Result)
            {
                RandomResultAnswer1 = Math.Round(this.GetRandomNumber(this.Result - 5, this.Result + 5));
            }
            this.Answers.Add(RandomResultAnswer1);

            double RandomResultAnswer2 = 0;
            while (RandomResultAnswer2 == 0 || RandomResultAnswer2 == RandomResultAnswer1 || RandomResultAnswer2 == this.Result)
            {
                RandomResultAnswer2 = Math.Round(this.GetRandomNumber(this.Result - 5, this.Result + 5));
            }
            this.Answers.Add(RandomResultAnswer2);

            double RandomResultAnswer3 = 0;
            while (RandomResultAnswer3 == 0 || RandomResultAnswer3 == RandomResultAnswer1 || RandomResultAnswer3 == RandomResultAnswer2 || RandomResultAnswer3 == this.Result)
            {
                RandomResultAnswer3 = Math.Round(this.GetRandomNumber(this.Result - 5, this.Result + 5));
            }
            this.Answers.Add(RandomResultAnswer3);

            // Ordering by a fresh Guid for each item gives a random order, so the correct answer
            // can land on any button.
            this.Answers = this.Answers.OrderBy(a => Guid.NewGuid()).ToList();

            this.Number1Label.Text = string.Format("{0} ", this.FirstNumber);
            this.OperationLabel.Text = string.Format(" {0} ", this.OperationType.ToString());
            this.Number2Label.Text = string.Format(" {0} ", this.SecondNumber);
            // Answers[0] to Answers[3] go to Answer1 to Answer4, the grid's reading order.
            this.Answer1.Text = string.Format("{0}", this.Answers[0]);
            this.Answer2.Text = string.Format("{0}", this.Answers[1]);
            this.Answer3.Text = string.Format("{0}", this.Answers[2]);
            this.Answer4.Text = string.Format("{0}", this.Answers[3]);

            // Re-enables buttons that wrong submissions disabled on the previous question.
            Answer1.IsEnabled = true;
            Answer2.IsEnabled = true;
            Answer3.IsEnabled = true;
            Answer4.IsEnabled = true;

            Answer1.Tag = "0";
            Answer2.Tag = "0";
            Answer3.Tag = "0";
            Answer4.Tag = "0";

            Answer1.Opacity = 1;
            Answer2.Opacity = 1;
            Answer3.Opacity = 1;
            Answer4.Opacity = 1;

            Answer1.TextColor = Color.Black;
            Answer2.TextColor = Color.Black;
            Answer3.TextColor = Color.Black;
            Answer4.TextColor = Color.Black;

            // No pick carries over into the new question.
            this.SelectedAnswer = null;
        }

        /// <summary>
        /// Returns a double in [Lower, Greatest), after raising a negative Lower to 0. NextDouble
        /// returns at least 0 and less than 1, so for Lower -2 and Greatest 8 the range becomes [0,
        /// 8).
        /// </summary>
        private double GetRandomNumber(double Lower, double Greatest)
        {
            // The clamp keeps distractors from going negative when Result is below 5.
            if (Lower < 0)
                Lower = 0;

            // A new Random is created on every call and seeded from the clock. Calls made in quick
            // succession can therefore return the same value, and the retry loops in
            // GetRandomValues absorb those repeats.
            return new Random().NextDouble() * (Greatest - Lower) + Lower;
        }

        #endregion Metodos

    }
}
