/*
 * Runs a picture quiz page in Xamarin.Forms: each question names a subject, and the player picks
 * which of four pictures matches it. The constructor builds the controls, fills Questions with one
 * of four five-question sets and shows the first question, and LoadQuestionInfo redraws the
 * pictures and frames for Questions[CurrentQuestion]. There are two ways to answer, and they share
 * RoundPoints, Points and the 0.3 opacity marks. Tapping a picture answers at once, while tapping
 * a frame only selects it until the confirm button is pressed. A correct answer adds RoundPoints
 * and moves to the next question, and after the last one the page awaits AdsManager.TryDisplayAd
 * and dispatches the score through ScoreHandler. Event handlers are attached in OnAppearing and
 * detached in OnDisappearing.
 */
using Brain_O.Localization;
using BrainO.Extentions;
using BrainO.Helpers;
using BrainO.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BrainO.Pages
{
    /// <summary>
    /// All game state lives in instance members, so one page instance plays one game at a time.
    /// ResetGameIndicators starts a new game on the same instance without rebuilding the controls.
    /// </summary>
    public class ImagesGamePage : ContentPage
    {
        #region Properties

        /// <summary>
        /// Vertical stack that Layout fills from top to bottom with QuestionGrid, ProgressLayout,
        /// AnswersRow1, AnswersRow2 and ChooseOption. It is the first and only child of the Grid
        /// that becomes Content.
        /// </summary>
        private StackLayout MainLayout { get; set; } = new StackLayout();

        /// <summary>
        /// Horizontal row with UserImage on the left and QuestionLabel taking the remaining width
        /// through its FillAndExpand option.
        /// </summary>
        private StackLayout QuestionGrid { get; set; } = new StackLayout();
        private Grid AnswersGrid { get; set; } = new Grid();

        /// <summary>
        /// Answer1..Answer4 show the pictures for Answers[0]..Answers[3] of the current question.
        /// That index pairing is set in LoadQuestionInfo and has to stay aligned with
        /// AnswerFrame1..AnswerFrame4.
        /// </summary>
        LargeImage Answer1 { get; set; } = new LargeImage();
        LargeImage Answer2 { get; set; } = new LargeImage();
        LargeImage Answer3 { get; set; } = new LargeImage();
        LargeImage Answer4 { get; set; } = new LargeImage();

        /// <summary>
        /// Frames drawn over Answer1..Answer4. AnswerFrame_Clicked switches their Source between
        /// frame_whois and frame_whois_press to show which one is selected. Each Tag holds the Name
        /// of the answer underneath, which ChooseOption_Clicked looks up. An opacity of 0.3 on a
        /// frame marks its answer as already tried wrong in this question.
        /// </summary>
        BtnImgRender AnswerFrame1 { get; set; } = new BtnImgRender();
        BtnImgRender AnswerFrame2 { get; set; } = new BtnImgRender();
        BtnImgRender AnswerFrame3 { get; set; } = new BtnImgRender();
        BtnImgRender AnswerFrame4 { get; set; } = new BtnImgRender();

        /// <summary>
        /// The frame the player most recently tapped, or null when nothing is selected.
        /// ChooseOption_Clicked reads it, and each new question sets it back to null.
        /// </summary>
        private BtnImgRender SelectedFrame { get; set; }
       
        /// <summary>
        /// One recognizer instance is added to all four pictures, so ImageClickedRecognizer_Tapped
        /// can tell the pictures apart only by its sender.
        /// </summary>
        TapGestureRecognizer ImageClickedRecognizer = new TapGestureRecognizer();

        private Label GameTitleLabel { get; set; } = new Label();
        private BtnImgRender StartGameButton { get; set; } = new BtnImgRender();
        /// <summary>
        /// Confirm button under the answer rows. Its click runs ChooseOption_Clicked against
        /// whatever frame SelectedFrame holds at that moment.
        /// </summary>
        private BtnImgRender ChooseOption { get; set; } = new BtnImgRender();

        private Label PointsLabel { get; set; } = new Label();
        private LargeImage WhoIsBackGround { get; set; } = new LargeImage();
        /// <summary>
        /// Horizontal row that holds PointsProgress and PointsLabel, placed between the question
        /// row and the answers.
        /// </summary>
        private StackLayout ProgressLayout { get; set; } = new StackLayout();
        /// <summary>
        /// Square picture at the left of the question row. Layout sizes it to 15% of the screen
        /// width on each side and loads the icon_loading file into it.
        /// </summary>
        private LargeImage UserImage { get; set; } = new LargeImage();

        /// <summary>
        /// Each RelativeLayout holds one answer tile. The picture is added first and its frame
        /// second, so the frame is drawn over the picture.
        /// </summary>
        private RelativeLayout LayoutImg1 { get; set; } = new RelativeLayout();
        private RelativeLayout LayoutImg2 { get; set; } = new RelativeLayout();
        private RelativeLayout LayoutImg3 { get; set; } = new RelativeLayout();
        private RelativeLayout LayoutImg4 { get; set; } = new RelativeLayout();

        /// <summary>
        /// AnswersRow1 holds LayoutImg1 and LayoutImg2, and AnswersRow2 holds LayoutImg3 and
        /// LayoutImg4. Together they lay the four answers out two by two.
        /// </summary>
        private StackLayout AnswersRow2 { get; set; } = new StackLayout();
        private StackLayout AnswersRow1 { get; set; } = new StackLayout();

        /// <summary>
        /// Points a correct answer earns on the current question. It starts at 20, drops by 5 for
        /// each wrong answer by tap or by confirm, and LoadQuestionInfo sets it back to 20. For
        /// example, two wrong answers and then a right one earn 10.
        /// </summary>
        private double RoundPoints { get; set; } = 20;
        /// <summary>
        /// Index into Questions for the question on screen. It only advances after a correct answer
        /// that is not on the last question, and ResetGameIndicators sets it back to 0.
        /// </summary>
        private int CurrentQuestion;
        /// <summary>
        /// Created in Layout before that method's first await, so it already exists when the
        /// constructor calls LoadQuestionInfo, which writes its FormattedText.
        /// </summary>
        public CustomLabel QuestionLabel { get; private set; }
        /// <summary>
        /// Bar whose Progress is Points divided by 100. It is created in Layout before the first
        /// await, like QuestionLabel.
        /// </summary>
        private CustomProgressBar PointsProgress;
        /// <summary>
        /// Filled by LoadQuestionSet and then replaced by the shuffled list that DesordenarLista
        /// returns. Every handler indexes it with CurrentQuestion.
        /// </summary>
        private List<ImagesGameQuestion> Questions { get; set; } = new List<ImagesGameQuestion>();

        /// <summary>
        /// Set while ImageClickedRecognizer_Tapped is awaiting the ad or the score dispatch, so that
        /// further taps on pictures are ignored until it finishes.
        /// </summary>
        private bool Lock;

        /// <summary>
        /// sel1..sel4 are set to 1 when the matching frame was picked wrong in this round, and
        /// cleared when a new question loads. The only place they are read is the chain of early
        /// returns at the end of AnswerFrame_Clicked.
        /// </summary>
        private int sel1 = 0;
        private int sel2 = 0;
        private int sel3 = 0;
        private int sel4 = 0;


        /// <summary>
        /// Name of the answer confirmed last in this question. Confirming the same name again is
        /// refused with a toast. Each new question starts with nothing confirmed.
        /// </summary>
        string chose = "";
        #endregion

        public ImagesGamePage()
        {
            // Layout is async void and is not awaited. If the platform font lookup inside it does
            // not finish at once, the rest of Layout runs after the constructor returns, including
            // the answer tiles, the confirm button and setting Content. Everything
            // LoadQuestionInfo touches is created before that await.
            Layout();
            // Must run before LoadQuestionInfo, which reads Questions[CurrentQuestion] while
            // CurrentQuestion is still 0. An empty Questions list would make that index fail.
            LoadQuestionSet();
            LoadQuestionInfo();
        }

        /// <summary>
        /// Builds every control and the layout tree. Sizes are percentages written as n * (screen
        /// size / 100). For example, on a screen 400 wide, 30 * (400 / 100) gives 120. Only the
        /// part before the await on GetFontSize is sure to run inside the constructor.
        /// </summary>
        private async void Layout()
        {
            Title = Localizator.Localize("WhoIsGame");
            #region Initialize Controls
            //Object imagenes
            ImageClickedRecognizer.NumberOfTapsRequired = 1;
            // AspectFit keeps each whole answer picture inside its box without cropping, leaving
            // empty bands when the picture's shape differs from the box.
            Answer1.Aspect = Aspect.AspectFit;
            Answer2.Aspect = Aspect.AspectFit;
            Answer3.Aspect = Aspect.AspectFit;
            Answer4.Aspect = Aspect.AspectFit;
            // Fill together with equal width and height requests stretches the icon to a square
            // 15% of the screen width on a side, so 60 by 60 on a screen 400 wide.
            UserImage.Aspect = Aspect.Fill;
            UserImage.WidthRequest = 15 * (App.ScreenWidth / 100);
            UserImage.HeightRequest = 15 * (App.ScreenWidth / 100);
            UserImage.Source = ImageSource.FromFile("icon_loading");


            ProgressLayout.Orientation = StackOrientation.Horizontal;
            ProgressLayout.Padding = new Thickness(20, 1, 20, 1);
            ProgressLayout.Spacing = 30;
            // The progress row is 6% of the screen height tall, so 42 on a screen 700 high.
            ProgressLayout.HeightRequest = 6 * (App.ScreenHeight / 100);

            PointsProgress = new CustomProgressBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Color.FromHex("#ECEFF1")
            };
            PointsLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("5A5D60"),
                FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null)

            };
            // The score label has two spans, the number and a smaller gray " Pts." suffix.
            // ShowPoints and ResetGameIndicators rebuild it the same way, but at font
            // size 28 instead of 25.
            var _Points = new FormattedString();
            // Points is still at its default of 0 here, so the label starts out reading 0 Pts.
            _Points.Spans.Add(new Span { Text = Points.ToString(), ForegroundColor = Color.Black, Font = Font.SystemFontOfSize(25) });
            _Points.Spans.Add(new Span { Text = " Pts.", ForegroundColor = Color.Gray, Font = Font.SystemFontOfSize(14) });
            PointsLabel.FormattedText = _Points;
            ProgressLayout.Children.Add(PointsProgress);
            ProgressLayout.Children.Add(PointsLabel);
            //Stack con imagen y preguntas 
            QuestionGrid.Padding = new Thickness(2, 5, 20, 5);
            QuestionGrid.Orientation = StackOrientation.Horizontal;

            // Only style, border and corners are set here. LoadQuestionInfo fills the text later
            // as a two-span FormattedString for each question.
            QuestionLabel = new CustomLabel()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("575756"),
                FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null),
                BackGroundColor = Color.White,
                CornerRadius = 30,
                BorderWidth = 2,
                BorderColor = Color.FromHex("DBDEE0"),
            };
            QuestionGrid.BackgroundColor = Color.FromHex("#CFD8DC");
            // UserImage is added before QuestionLabel, so in this horizontal row it sits to the
            // left of the label.
            QuestionGrid.Children.Add(UserImage);
            QuestionGrid.Children.Add(QuestionLabel);
            
            //Grid respuestas
            AnswerFrame1.WidthRequest = 30 * (App.ScreenWidth / 100);
            // Frame width and height are both percentages of the screen width, so every frame
            // keeps a fixed 30:39 shape on any screen. On a screen 400 wide that is 120 by 156.
            AnswerFrame1.HeightRequest = 39 * (App.ScreenWidth / 100);
            AnswerFrame2.WidthRequest = 30 * (App.ScreenWidth / 100);
            AnswerFrame2.HeightRequest = 39 * (App.ScreenWidth / 100);
            AnswerFrame3.WidthRequest = 30 * (App.ScreenWidth / 100);
            AnswerFrame3.HeightRequest = 39 * (App.ScreenWidth / 100);
            AnswerFrame4.WidthRequest = 30 * (App.ScreenWidth / 100);
            AnswerFrame4.HeightRequest = 39 * (App.ScreenWidth / 100);
            // LoadQuestionInfo and AnswerFrame_Clicked set Source directly to frame_whois or
            // frame_whois_press to show which frame is selected, so these starting values only
            // hold until the first question loads.
            AnswerFrame1.SourceDisabled = "frame_whois";
            AnswerFrame1.Source = "frame_whois";
            AnswerFrame1.SourcePress = "frame_whois_press";
            // Device.OnPlatform takes the iOS value first, the Android value second and the value
            // for other platforms third. Here the third is null, which leaves the control's
            // default font there.
            AnswerFrame1.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            AnswerFrame1.VerticalOptions = LayoutOptions.EndAndExpand;
            AnswerFrame1.HorizontalOptions = LayoutOptions.CenterAndExpand;

            AnswerFrame2.SourceDisabled = "frame_whois";
            AnswerFrame2.Source = "frame_whois";
            AnswerFrame2.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            AnswerFrame2.VerticalOptions = LayoutOptions.EndAndExpand;
            AnswerFrame2.HorizontalOptions = LayoutOptions.CenterAndExpand;


            AnswerFrame3.SourceDisabled = "frame_whois";
            AnswerFrame3.Source = "frame_whois";
            AnswerFrame3.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            AnswerFrame3.VerticalOptions = LayoutOptions.EndAndExpand;
            AnswerFrame3.HorizontalOptions = LayoutOptions.CenterAndExpand;


            AnswerFrame4.SourceDisabled = "frame_whois";
            AnswerFrame4.Source = "frame_whois";
            AnswerFrame4.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            AnswerFrame4.VerticalOptions = LayoutOptions.EndAndExpand;
            AnswerFrame4.HorizontalOptions = LayoutOptions.CenterAndExpand;


            // This is the first await in Layout. The font size comes from the platform helper
            // resolved through DependencyService, and the confirm button uses 5 more than the
            // returned value, so 18 becomes 23.
            int fontGame = await DependencyService.Get<IHelperPlataform>().GetFontSize("MainPage");
            ChooseOption.Text = Localizator.Localize("ImagesPageChooseButton");
            ChooseOption.FontSize = fontGame + 5;
            ChooseOption.Source = "boton_start";
            ChooseOption.SourcePress = "boton_start_press";
            ChooseOption.SourceDisabled = "boton_start_press";
            ChooseOption.TextColor = Color.White;
            ChooseOption.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            ChooseOption.VerticalOptions = LayoutOptions.EndAndExpand;
            ChooseOption.HorizontalOptions = LayoutOptions.CenterAndExpand;
            // The confirm button is 80% of the screen width wide and 8% of the screen height tall,
            // so 320 by 56 on a 400 by 700 screen.
            ChooseOption.WidthRequest = 80 * (App.ScreenWidth / 100);
            ChooseOption.HeightRequest = 8 * (App.ScreenHeight / 100);

            AnswersGrid.VerticalOptions = LayoutOptions.FillAndExpand;

            //Pack up 
            MainLayout.Children.Add(QuestionGrid);
            // The question row comes first and the progress row second. The answer rows and the
            // confirm button are appended once the four tiles below are built.
            MainLayout.Children.Add(ProgressLayout);

            // The picture box is 26% by 32% of the screen width, smaller than the 30% by 39%
            // frame. On a screen 400 wide that is a 104 by 128 picture inside a 120 by 156 frame.
            double anChoose = 26 * (App.ScreenWidth / 100);
            double altChoose = 32 * (App.ScreenWidth / 100);
            Answer1.WidthRequest = anChoose;
            Answer1.HeightRequest = altChoose;
            // The picture goes at x = 7% of the screen width and y = 3.5% of the screen height
            // inside its tile. Null width and height constraints leave its size to the
            // WidthRequest and HeightRequest set above. On a 400 by 700 screen the picture starts
            // at (28, 24.5) and the frame at (20, 17.5), so the picture sits inset 8 by 7 inside
            // the frame.
            LayoutImg1.Children.Add(Answer1
            , Constraint.Constant(7 * (App.ScreenWidth / 100))
            , Constraint.Constant(3.5 * (App.ScreenHeight / 100))
            , null
            , null);
            // Added after the picture, so it is drawn over it. Its width and height constraints
            // repeat the 30% and 39% requests given to the frames earlier.
            LayoutImg1.Children.Add(AnswerFrame1
               , Constraint.Constant(5 * (App.ScreenWidth / 100))
               , Constraint.Constant(2.5 * (App.ScreenHeight / 100))
               , Constraint.Constant(30 * (App.ScreenWidth / 100))
               , Constraint.Constant(39 * (App.ScreenWidth / 100)));

            // Same offsets and sizes as the first tile. All four tiles must keep these numbers
            // equal for every picture to line up inside its frame.
            Answer2.WidthRequest = anChoose;
            Answer2.HeightRequest = altChoose;
            LayoutImg2.Children.Add(Answer2
            , Constraint.Constant(7 * (App.ScreenWidth / 100))
            , Constraint.Constant(3.5 * (App.ScreenHeight / 100))
            , null
            , null);
            LayoutImg2.Children.Add(AnswerFrame2
               , Constraint.Constant(5 * (App.ScreenWidth / 100))
               , Constraint.Constant(2.5 * (App.ScreenHeight / 100))
               , Constraint.Constant(30 * (App.ScreenWidth / 100))
               , Constraint.Constant(39 * (App.ScreenWidth / 100)));

            Answer3.WidthRequest = anChoose;
            Answer3.HeightRequest = altChoose;
            LayoutImg3.Children.Add(Answer3
            , Constraint.Constant(7 * (App.ScreenWidth / 100))
            , Constraint.Constant(3.5 * (App.ScreenHeight / 100))
            , null
            , null);
            LayoutImg3.Children.Add(AnswerFrame3
               , Constraint.Constant(5 * (App.ScreenWidth / 100))
               , Constraint.Constant(2.5 * (App.ScreenHeight / 100))
               , Constraint.Constant(30 * (App.ScreenWidth / 100))
               , Constraint.Constant(39 * (App.ScreenWidth / 100)));

            Answer4.WidthRequest = anChoose;
            Answer4.HeightRequest = altChoose;
            LayoutImg4.Children.Add(Answer4
            , Constraint.Constant(7 * (App.ScreenWidth / 100))
            , Constraint.Constant(3.5 * (App.ScreenHeight / 100))
            , null
            , null);
            LayoutImg4.Children.Add(AnswerFrame4
               , Constraint.Constant(5 * (App.ScreenWidth / 100))
               , Constraint.Constant(2.5 * (App.ScreenHeight / 100))
               , Constraint.Constant(30 * (App.ScreenWidth / 100))
               , Constraint.Constant(39 * (App.ScreenWidth / 100)));

            // Both answer rows are padded by 10% of the screen width on the left and right, so 40
            // on each side of a screen 400 wide.
            double Altproppadding = 10 * (App.ScreenWidth / 100);
            AnswersRow1.Padding = new Thickness(Altproppadding, 0, Altproppadding, 0);
            AnswersRow1.Orientation = StackOrientation.Horizontal;
            AnswersRow1.Children.Add(LayoutImg1);
            AnswersRow1.Children.Add(LayoutImg2);
           

            AnswersRow2.Padding = new Thickness(Altproppadding, 0, Altproppadding, 0);
            AnswersRow2.Orientation = StackOrientation.Horizontal;
            AnswersRow2.Children.Add(LayoutImg3);
            AnswersRow2.Children.Add(LayoutImg4);
            



            // Appending the rows and then the button completes the top-to-bottom order of
            // MainLayout: question, progress, two answer rows, confirm.
            MainLayout.Children.Add(AnswersRow1);
            MainLayout.Children.Add(AnswersRow2);
            MainLayout.Children.Add(ChooseOption);

            MainLayout.Spacing = 1;
            MainLayout.Padding = new Thickness(0, 0, 0, 5);
            MainLayout.BackgroundColor = Color.FromHex("#ECEFF1");

            StartGameButton.Text = Localizator.Localize("StartGameButton");
            StartGameButton.Source = "boton_start_game_empty";
            StartGameButton.SourcePress = "boton_start_game_press_empty";
            StartGameButton.SourceDisabled = "boton_start_game_empty_disabled";
            StartGameButton.TextColor = Color.White;
            StartGameButton.FontSize = 25;
            StartGameButton.HeightRequest = 12 * (App.ScreenHeight / 100);
            StartGameButton.WidthRequest = 80 * (App.ScreenWidth / 100);
            StartGameButton.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);

            #endregion
            // StartGameButton_Clicked casts Content to Grid, so Content has to stay a Grid.
            // MainLayout is its child at index 0, which that handler never hides.
            var parentGrid = new Grid();
            parentGrid.Children.Add(MainLayout);
            Content = parentGrid;
            this.AddCloseGameBarButton();
        }

        

        #region Events

        /// <summary>
        /// Every handler attached here is detached again in OnDisappearing. Without that pairing, a
        /// page that appears a second time would run each handler twice per tap or click.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // After these three calls the navigation bar is visible and has no back button.
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasNavigationBar(this, true);
            // The Tapped subscription is made once, and the same recognizer is then added to each
            // of the four pictures.
            ImageClickedRecognizer.Tapped += ImageClickedRecognizer_Tapped;
            Answer1.GestureRecognizers.Add(ImageClickedRecognizer);
            Answer2.GestureRecognizers.Add(ImageClickedRecognizer);
            Answer3.GestureRecognizers.Add(ImageClickedRecognizer);
            Answer4.GestureRecognizers.Add(ImageClickedRecognizer);
            AnswerFrame1.Clicked += AnswerFrame_Clicked;
            AnswerFrame2.Clicked += AnswerFrame_Clicked;
            AnswerFrame3.Clicked += AnswerFrame_Clicked;
            AnswerFrame4.Clicked += AnswerFrame_Clicked;
            ChooseOption.Clicked += ChooseOption_Clicked;
        }

        /// <summary>
        /// Reverses OnAppearing and clears the four picture sources. Within this page, only
        /// LoadQuestionInfo sets those sources again.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ImageClickedRecognizer.Tapped -= ImageClickedRecognizer_Tapped;
            Answer1.GestureRecognizers.Remove(ImageClickedRecognizer);
            Answer2.GestureRecognizers.Remove(ImageClickedRecognizer);
            Answer3.GestureRecognizers.Remove(ImageClickedRecognizer);
            Answer4.GestureRecognizers.Remove(ImageClickedRecognizer);
            StartGameButton.Clicked -= StartGameButton_Clicked;
            AnswerFrame1.Clicked -= AnswerFrame_Clicked;
            AnswerFrame2.Clicked -= AnswerFrame_Clicked;
            AnswerFrame3.Clicked -= AnswerFrame_Clicked;
            AnswerFrame4.Clicked -= AnswerFrame_Clicked;
            ChooseOption.Clicked -= ChooseOption_Clicked;
            Answer1.ImageSource = null;
            Answer2.ImageSource = null;
            Answer3.ImageSource = null;
            Answer4.ImageSource = null;
        }

        /// <summary>
        /// Answers directly from a picture tap, without the select-and-confirm step. The tapped
        /// picture is matched against the current question's answers by ImageUrl, so its file name
        /// must match one of them for FirstOrDefault to return an answer.
        /// </summary>
        async void ImageClickedRecognizer_Tapped(object sender, EventArgs e)
        {
            // Both conditions must hold: no tap is still in progress, and the picture is not
            // already marked wrong. The opacity test compares against exactly 0.3, the same
            // literal the fade code assigns, so both places must keep the same value.
            if (!Lock == true && (sender as Image)?.Opacity != 0.3)
            {
                Lock = true;
                var current = Questions[CurrentQuestion];
                // The match relies on the picture's Source being a FileImageSource whose File is
                // the ImageUrl string that LoadQuestionInfo assigned to this picture.
                var image = ((sender as Image).Source as FileImageSource).File;
                if (current.Answers.FirstOrDefault(i => i.ImageUrl == image).IsCorrectAnswer)
                {
                    // Adds whatever the question is worth right now. A first-try hit adds 20, and
                    // a hit after one wrong tap adds 15.
                    Points = Points + RoundPoints;
                    ShowPoints();
                    // On the last question, CurrentQuestion is not advanced, so
                    // Questions[CurrentQuestion] stays a valid index after the score is sent. On
                    // any other question, the next one loads and RoundPoints goes back to 20.
                    if (CurrentQuestion == Questions.Count - 1)
                    {
                        await AdsManager.TryDisplayAd();
                        // The ScoreHandler receives this page and is disposed by the using block
                        // once Dispatch has completed.
                        using (var scoreHandler = new ScoreHandler(this))
                        {
                            var score = new ScoreModel()
                            {
                                Type = GameType.Letter,
                                Score = Points,
                                Date = DateTime.Now
                            };
                            await scoreHandler.Dispatch(score);
                        }
                    }
                    else
                    {
                        // The increment must come before LoadQuestionInfo, which reads the
                        // question at the new index.
                        CurrentQuestion++;
                        LoadQuestionInfo();
                    }
                }
                else
                {

                    // A wrong tap costs 5 and fades that picture and its frame, which the opacity
                    // checks here and in ChooseOption_Clicked then treat as already tried. With
                    // three wrong answers per question, the round value never drops below
                    // 20 - 15 = 5.
                    RoundPoints -= 5;
                    (sender as Image).Opacity = 0.3;
                    // Finds the tapped picture's position among Answer1..Answer4 and fades the
                    // frame at the same position. For example, tapping Answer3 gives index 2 and
                    // fades AnswerFrame3. ChooseOption_Clicked then refuses that frame because its
                    // opacity is 0.3.
                    new[] { AnswerFrame1, AnswerFrame2, AnswerFrame3, AnswerFrame4 }[Array.IndexOf(new[] { Answer1, Answer2, Answer3, Answer4 }, sender)].Opacity = 0.3;
                }
                // Released after both branches. On the last question this happens only after the
                // awaited ad and score dispatch have finished.
                Lock = false;
            }
        }

        /// <summary>
        /// This is the confirm path for a frame selected in AnswerFrame_Clicked. There are three
        /// refusals, each with a toast: no selection, a selection already faded as wrong, and the
        /// same name as the last confirmation.
        /// </summary>
        private async void ChooseOption_Clicked(object sender, EventArgs e)
        {
            // The sound plays before any check, so a refused confirm plays it too.
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }
            // Null means nothing has been picked since the current question loaded, because
            // LoadQuestionInfo sets SelectedFrame back to null.
            if (SelectedFrame == null)
            {
                await AlertManager.ShowToastSelectOption(Localizator.Localize("ChooseOptionAsk"));
                return;
            }
            // Refuses a frame faded by an earlier wrong confirm or by a wrong picture tap. A faded
            // frame can be selected, because AnswerFrame_Clicked stores it before checking
            // opacity.
            if (SelectedFrame.Opacity == 0.3)
            {
                await AlertManager.ShowToastSelectOption(Localizator.Localize("ChooseOtherOptionAsk"));
                return;
            }

            var current = Questions[CurrentQuestion];
            // Tag holds the Name that LoadQuestionInfo copied from the answer under this frame.
            string answerSelected = SelectedFrame.Tag;
            // After a wrong confirm the frame is also faded, so confirming that same frame again
            // is already stopped by the opacity check above.
            if (answerSelected == chose)
            {
                await AlertManager.ShowToastSelectOption(Localizator.Localize("ChooseOtherOptionAsk"));
                return;
            }

            // FirstOrDefault returns the first answer with this Name, so answer names need to be
            // distinct within a question for the right answer to be scored.
            var answer = current.Answers.FirstOrDefault(i => i.Name == answerSelected);
            // Recorded before scoring, so this name cannot be confirmed a second time in the same
            // question.
            chose = answer.Name;
            if (answer.IsCorrectAnswer)
            {
                // Same scoring and end-of-game steps as the picture tap path. A change to how
                // points or the final score work has to be made in both handlers.
                Points += RoundPoints;
                ShowPoints();

                if (CurrentQuestion == Questions.Count - 1)
                {
                    await AdsManager.TryDisplayAd();
                    using (var scoreHandler = new ScoreHandler(this))
                    {
                        var score = new ScoreModel()
                        {
                            Type = GameType.Letter,
                            Score = Points,
                            Date = DateTime.Now
                        };
                        await scoreHandler.Dispatch(score);
                    }
                }
                else
                {
                    CurrentQuestion++;
                    LoadQuestionInfo();
                }
            }
            else
            {
                // The frame goes back to the plain image and the round loses 5. After two wrong
                // confirms, a correct answer earns 10.
                SelectedFrame.Source = "frame_whois";
                RoundPoints -= 5;
                // Compares Ids to find which of the four tiles is selected, then fades both its
                // picture and its frame. The faded picture is then ignored by the tap path as
                // well, so both ways of answering see the same wrong choices.
                if (SelectedFrame.Id == AnswerFrame1.Id)
                {
                    Answer1.Opacity = 0.3;
                    sel1 = 1;
                    AnswerFrame1.Opacity = 0.3;
                }
                else if (SelectedFrame.Id == AnswerFrame2.Id)
                {
                    Answer2.Opacity = 0.3;
                    sel2 = 1;
                    AnswerFrame2.Opacity = 0.3;
                }
                else if (SelectedFrame.Id == AnswerFrame3.Id)
                {
                    Answer3.Opacity = 0.3;
                    sel3 = 1;
                    AnswerFrame3.Opacity = 0.3;
                }
                else if (SelectedFrame.Id == AnswerFrame4.Id)
                {
                    Answer4.Opacity = 0.3;
                    sel4 = 1;
                    AnswerFrame4.Opacity = 0.3;
                }
            }
            // This path never sets Lock. Only ImageClickedRecognizer_Tapped does.
            Lock = false;
        }
        #endregion

        /// <summary>
        /// Loads Questions[CurrentQuestion] into the page. CurrentQuestion must be a valid index,
        /// and the question needs at least four answers because Answers[0] to Answers[3] are read.
        /// Every question built by LoadQuestionSet has exactly four.
        /// </summary>
        private void LoadQuestionInfo()
        {
            // The round value, the picture fading, the selection, the frames and the sel flags are
            // reset here, so each question starts with nothing chosen or confirmed.
            RoundPoints = 20;
            chose = "";
            SelectedFrame = null;
            AnswerFrame1.Source = "frame_whois";
            AnswerFrame2.Source = "frame_whois";
            AnswerFrame3.Source = "frame_whois";
            AnswerFrame4.Source = "frame_whois";
            AnswerFrame1.Opacity = 1;
            AnswerFrame2.Opacity = 1;
            AnswerFrame3.Opacity = 1;
            AnswerFrame4.Opacity = 1;

            sel1 = 0;
            sel2 = 0;
            sel3 = 0;
            sel4 = 0;

            Answer1.Opacity = 1;
            Answer2.Opacity = 1;
            Answer3.Opacity = 1;
            Answer4.Opacity = 1;

            // Throws if CurrentQuestion is past the end of Questions. The callers only advance it
            // when it is below Questions.Count - 1.
            var current = Questions[CurrentQuestion];
            //random order Answers
            current.Answers = current.Answers.OrderBy(a => Guid.NewGuid()).ToList();

            var _QuestionText = new FormattedString();
            // The first span is the localized HeaderAskWhoIs prefix plus a space in gray, and the
            // second is the question's Text in black.
            _QuestionText.Spans.Add(new Span { Text = Localizator.Localize("HeaderAskWhoIs") + " ", ForegroundColor = Color.Gray, FontAttributes = FontAttributes.Bold });
            _QuestionText.Spans.Add(new Span { Text = current.Text, ForegroundColor = Color.Black, FontAttributes = FontAttributes.Bold });
            QuestionLabel.FormattedText = _QuestionText;
            QuestionLabel.HorizontalTextAlignment = TextAlignment.Center;
            QuestionLabel.VerticalTextAlignment = TextAlignment.Center;

            // Answers[i] feeds both Answer(i+1)'s picture and AnswerFrame(i+1)'s Tag. Both the tap
            // lookup by file and the confirm lookup by name depend on this pairing.
            Answer1.ImageSource = current.Answers[0].ImageUrl;
            // Setting the sources here also restores pictures that OnDisappearing cleared.
            Answer2.ImageSource = current.Answers[1].ImageUrl;
            Answer3.ImageSource = current.Answers[2].ImageUrl;
            Answer4.ImageSource = current.Answers[3].ImageUrl;

            AnswerFrame1.Tag = current.Answers[0].Name;
            AnswerFrame2.Tag = current.Answers[1].Name;
            AnswerFrame3.Tag = current.Answers[2].Name;
            AnswerFrame4.Tag = current.Answers[3].Name;
            
        }

        /// <summary>
        /// Selects a frame by marking it pressed and all the others unpressed. SelectedFrame is
        /// assigned before the opacity check, so a faded frame still becomes the selection, and
        /// ChooseOption_Clicked refuses it with a toast.
        /// </summary>
        private async void AnswerFrame_Clicked(object sender, EventArgs e)
        {
            // The sound plays even when the tapped frame is faded and the method returns early.
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }

            // The sender is one of the four frames, the only controls this handler is attached to
            // in OnAppearing. SelectedFrame is assigned before the opacity test, as the summary
            // above says.
            SelectedFrame = sender as BtnImgRender;
            if (SelectedFrame.Opacity == 0.3)
            {
                return;
            }

            // Only the chosen frame gets frame_whois_press and the other three go back to
            // frame_whois, so at most one frame looks pressed at a time.
            if (SelectedFrame.Id == AnswerFrame1.Id)
            {
                AnswerFrame1.Source = "frame_whois_press";
                AnswerFrame2.Source = "frame_whois";
                AnswerFrame3.Source = "frame_whois";
                AnswerFrame4.Source = "frame_whois";

            }
            else if (SelectedFrame.Id == AnswerFrame2.Id)
            {
                AnswerFrame1.Source = "frame_whois";
                AnswerFrame2.Source = "frame_whois_press";
                AnswerFrame3.Source = "frame_whois";
                AnswerFrame4.Source = "frame_whois";
            }
            else if (SelectedFrame.Id == AnswerFrame3.Id)
            {
                AnswerFrame1.Source = "frame_whois";
                AnswerFrame2.Source = "frame_whois";
                AnswerFrame3.Source = "frame_whois_press";
                AnswerFrame4.Source = "frame_whois";
            }
            else if (SelectedFrame.Id == AnswerFrame4.Id)
            {
                AnswerFrame1.Source = "frame_whois";
                AnswerFrame2.Source = "frame_whois";
                AnswerFrame3.Source = "frame_whois";
                AnswerFrame4.Source = "frame_whois_press";
            }

            // Each check ends the method when that tile has been confirmed wrong in this question.
            // GC.Collect, which forces a collection of all generations, runs only when none of the
            // four flags is set.
            if (sel1 == 1)
            {
                return;
            }
            if (sel2 == 1)
            {
                return;
            }
            if (sel3 == 1)
            {
                return;
            }
            if (sel4 == 1)
            {
                return;
            }
            GC.Collect();
        }

        /// <summary>
        /// Plays the button sound, then hides every child of the Content grid except the one at
        /// index 0.
        /// </summary>
        private async void StartGameButton_Clicked(object sender, EventArgs e)
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }

            var grid = (Content as Grid);
            // The loop runs i from Count down to 2 and hides Children[i - 1]. With three children
            // it hides indexes 2 and 1. With MainLayout as the only child it does nothing.
            for (int i = grid.Children.Count; i > 1; i--)
            {
                grid.Children[i - 1].IsVisible = false;
            }

        }

        /// <summary>
        /// Restarts the game on this page. The score goes to 0, the question index goes to 0, a new
        /// set of five questions is built, and the first one is shown.
        /// </summary>
        public void ResetGameIndicators()
        {
            Points = 0;
            var _Points = new FormattedString();
            // Rebuilds the score label the same way ShowPoints does, now reading 0 Pts.
            _Points.Spans.Add(new Span { Text = Points.ToString(), ForegroundColor = Color.Black, Font = Font.SystemFontOfSize(28) });
            _Points.Spans.Add(new Span { Text = " Pts.", ForegroundColor = Color.Gray, Font = Font.SystemFontOfSize(14) });
            PointsLabel.FormattedText = _Points;
            PointsProgress.Progress = 0;
            // Progress is set to 0 and then to Points / 100, which is also 0 because Points was
            // just cleared.
            PointsProgress.Progress = Points * 1 / 100;
            // CurrentQuestion must be 0 before LoadQuestionInfo reads Questions[CurrentQuestion]
            // from the new list.
            CurrentQuestion = 0;
            // Clear comes first because LoadQuestionSet appends to Questions instead of replacing
            // it.
            Questions.Clear();
            // With Questions cleared just before, this leaves exactly five questions in the new
            // game.
            LoadQuestionSet();
            LoadQuestionInfo();
        }

       
        #region MetodosUsuales
        /// <summary>
        /// Running total for the current game. The constructor leaves it at the default 0,
        /// ResetGameIndicators clears it, and its final value goes into the ScoreModel when the
        /// last question is answered correctly.
        /// </summary>
        private double Points { get; set; }

        /// <summary>
        /// Shows Points on PointsLabel and PointsProgress. Progress runs from 0 to 1. Five
        /// questions at up to 20 points each give at most 100. For example, 60 points shows as 0.6.
        /// </summary>
        private void ShowPoints()
        {
            var _Points = new FormattedString();
            _Points.Spans.Add(new Span { Text = Points.ToString(), ForegroundColor = Color.Black, Font = Font.SystemFontOfSize(28) });
            _Points.Spans.Add(new Span { Text = " Pts.", ForegroundColor = Color.Gray, Font = Font.SystemFontOfSize(14) });
            PointsLabel.FormattedText = _Points;
            // Points is a double, so this is floating-point division. 35 points gives 0.35, not 0.
            PointsProgress.Progress = Points * 1 / 100;
        }

        /// <summary>
        /// Appends one of four fixed question sets to Questions, then shuffles their order. All
        /// four sets use the same five groups of four pictures: Butterfly, Frog, Spider, Rabbits;
        /// Chipmunk, Cat, Koala_bear, Snake; Train, Car, Plane, Boat; Beach, Forest, Mountains,
        /// Vegetation; Monkey, Black_Swan, Owl, Snail. The set number decides which picture in each
        /// group is correct: set 1 uses the first of each group, and set 4 uses the last.
        /// </summary>
        void LoadQuestionSet()
        {

            // Random.Next(1, 5) excludes 5, so RandomItem is 1, 2, 3 or 4. The value 4 goes to the
            // final else branch.
            int RandomItem = new Random().Next(1, 5);

            if (RandomItem == 1)
            {
                // Set 1 makes the first picture of each group correct: Butterfly, Chipmunk, Train,
                // Beach and Monkey. In every question, Text and the correct answer's Name come
                // from the same localization key.
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("ButterflyImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    // The order of answers written here has no effect in play,
                                    // because LoadQuestionInfo reshuffles them before display.
                                    Name = Localizator.Localize("ButterflyImg"),
                                    ImageUrl="Butterfly",
                                    IsCorrectAnswer = true
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("FrogImg"),
                                    ImageUrl="Frog",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("SpiderImg"),
                                    ImageUrl="Spider",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("RabbitsImg"),
                                    ImageUrl="Rabbits",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                // Each question has four answers with exactly one IsCorrectAnswer set to true.
                // Both the tap path and the confirm path decide by that flag.
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("ChipmunkImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("ChipmunkImg"),
                                    ImageUrl="Chipmunk",
                                    IsCorrectAnswer = true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("CatImg"),
                                    ImageUrl="Cat",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("KoalaBearImg"),
                                    ImageUrl="Koala_bear",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("SnakeImg"),
                                    ImageUrl="Snake",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("RailwayImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    // Name and ImageUrl do not always use the same word. The
                                    // RailwayImg name goes with the Train file. Confirming matches
                                    // on Name, while tapping matches on ImageUrl.
                                    Name =Localizator.Localize("RailwayImg"),
                                    ImageUrl="Train",
                                    IsCorrectAnswer = true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("CarImg"),
                                    ImageUrl="Car",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("PlaneImg"),
                                    ImageUrl="Plane",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("BoatImg"),
                                    ImageUrl="Boat",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("BeachImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    // ImageUrl values are the picture names assigned to the answer
                                    // images. The tap path compares the displayed file name
                                    // against exactly these strings.
                                    Name =Localizator.Localize("BeachImg"),
                                    ImageUrl="Beach",
                                    IsCorrectAnswer = true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("ForestImg"),
                                    ImageUrl="Forest",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("MountainsImg"),
                                    ImageUrl="Mountains",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("VegetationImg"),
                                    ImageUrl="Vegetation",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("MonkeyImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("MonkeyImg"),
                                    ImageUrl="Monkey",
                                    IsCorrectAnswer = true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("BlackSwanImg"),
                                    ImageUrl="Black_Swan",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("OwlImg"),
                                    ImageUrl="Owl",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("SnailImg"),
                                    ImageUrl="Snail",
                                    IsCorrectAnswer = false
                                }
                            }
                });
            }
            else if (RandomItem == 2)
            {
                // Set 2 makes the second picture of each group correct: Frog, Cat, Car, Forest and
                // Black_Swan.
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("FrogImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("ButterflyImg"),
                                    ImageUrl="Butterfly",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("FrogImg"),
                                    ImageUrl="Frog",
                                    IsCorrectAnswer= true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("SpiderImg"),
                                    ImageUrl="Spider",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("RabbitsImg"),
                                    ImageUrl="Rabbits",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("CatImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("ChipmunkImg"),
                                    ImageUrl="Chipmunk",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("CatImg"),
                                    ImageUrl="Cat",
                                    IsCorrectAnswer= true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("KoalaBearImg"),
                                    ImageUrl="Koala_bear",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("SnakeImg"),
                                    ImageUrl="Snake",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("CarImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    // The Train file is wrong here, but it keeps the RailwayImg
                                    // name. A frame's Tag and a picture's file still point to the
                                    // same answer object.
                                    Name = Localizator.Localize("RailwayImg"),
                                    ImageUrl="Train",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("CarImg"),
                                    ImageUrl="Car",
                                    IsCorrectAnswer= true
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("PlaneImg"),
                                    ImageUrl="Plane",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("BoatImg"),
                                    ImageUrl="Boat",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("ForestImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("BeachImg"),
                                    ImageUrl="Beach",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("ForestImg"),
                                    ImageUrl="Forest",
                                    IsCorrectAnswer= true
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("MountainsImg"),
                                    ImageUrl="Mountains",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("VegetationImg"),
                                    ImageUrl="Vegetation",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("BlackSwanImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("MonkeyImg"),
                                    ImageUrl="Monkey",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("BlackSwanImg"),
                                    ImageUrl="Black_Swan",
                                    IsCorrectAnswer= true
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("OwlImg"),
                                    ImageUrl="Owl",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("SnailImg"),
                                    ImageUrl="Snail",
                                    IsCorrectAnswer = false
                                }
                            }
                });
            }
            else if (RandomItem == 3)
            {
                // Set 3 makes the third picture of each group correct: Spider, Koala_bear, Plane,
                // Mountains and Owl.
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("SpiderImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("ButterflyImg"),
                                    ImageUrl="Butterfly",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("FrogImg"),
                                    ImageUrl="Frog",
                                    IsCorrectAnswer= false
                                },
                                 new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("SpiderImg"),
                                    ImageUrl="Spider",
                                    IsCorrectAnswer=true
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("RabbitsImg"),
                                    ImageUrl="Rabbits",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("KoalaBearImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("ChipmunkImg"),
                                    ImageUrl="Chipmunk",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("CatImg"),
                                    ImageUrl="Cat",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("KoalaBearImg"),
                                    ImageUrl="Koala_bear",
                                    IsCorrectAnswer=true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("SnakeImg"),
                                    ImageUrl="Snake",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                // The same four vehicle pictures appear in every set, and only the IsCorrectAnswer
                // flags and the question Text change between sets.
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("PlaneImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("RailwayImg"),
                                    ImageUrl="Train",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("CarImg"),
                                    ImageUrl="Car",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("PlaneImg"),
                                    ImageUrl="Plane",
                                    IsCorrectAnswer=true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("BoatImg"),
                                    ImageUrl="Boat",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("MountainsImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("BeachImg"),
                                    ImageUrl="Beach",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("ForestImg"),
                                    ImageUrl="Forest",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("MountainsImg"),
                                    ImageUrl="Mountains",
                                    IsCorrectAnswer=true
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("VegetationImg"),
                                    ImageUrl="Vegetation",
                                    IsCorrectAnswer = false
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("OwlImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("MonkeyImg"),
                                    ImageUrl="Monkey",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("BlackSwanImg"),
                                    ImageUrl="Black_Swan",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("OwlImg"),
                                    ImageUrl="Owl",
                                    IsCorrectAnswer=true
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("SnailImg"),
                                    ImageUrl="Snail",
                                    IsCorrectAnswer = false
                                }
                            }
                });
            }
            else
            {
                // Set 4, reached for RandomItem 4, makes the last picture of each group correct:
                // Rabbits, Snake, Boat, Vegetation and Snail.
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("RabbitsImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("ButterflyImg"),
                                    ImageUrl="Butterfly",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("FrogImg"),
                                    ImageUrl="Frog",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("SpiderImg"),
                                    ImageUrl="Spider",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name = Localizator.Localize("RabbitsImg"),
                                    ImageUrl="Rabbits",
                                    IsCorrectAnswer = true
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("SnakeImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("ChipmunkImg"),
                                    ImageUrl="Chipmunk",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("CatImg"),
                                    ImageUrl="Cat",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("KoalaBearImg"),
                                    ImageUrl="Koala_bear",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("SnakeImg"),
                                    ImageUrl="Snake",
                                    IsCorrectAnswer = true
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("BoatImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("RailwayImg"),
                                    ImageUrl="Train",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("CarImg"),
                                    ImageUrl="Car",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("PlaneImg"),
                                    ImageUrl="Plane",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("BoatImg"),
                                    ImageUrl="Boat", 
                                    IsCorrectAnswer = true
                                }
                            }
                });
                // As in the other sets, the correct answer's Name and the question Text both use
                // VegetationImg, so the localized question and the confirmed name match.
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("VegetationImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("BeachImg"),
                                    ImageUrl="Beach",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("ForestImg"),
                                    ImageUrl="Forest",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("MountainsImg"),
                                    ImageUrl="Mountains",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("VegetationImg"),
                                    ImageUrl="Vegetation",
                                    IsCorrectAnswer = true
                                }
                            }
                });
                Questions.Add(new ImagesGameQuestion
                {
                    Text = Localizator.Localize("SnailImg"),
                    Answers = new List<ImagesGameAnswer>
                            {
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("MonkeyImg"),
                                    ImageUrl="Monkey",
                                    IsCorrectAnswer = false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("BlackSwanImg"),
                                    ImageUrl="Black_Swan",
                                    IsCorrectAnswer= false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("OwlImg"),
                                    ImageUrl="Owl",
                                    IsCorrectAnswer=false
                                },
                                new ImagesGameAnswer
                                {
                                    Name =Localizator.Localize("SnailImg"),
                                    ImageUrl="Snail",
                                    IsCorrectAnswer = true
                                }
                            }
                });
            }


            // DesordenarLista empties the list it is given. Assigning its result back is what
            // keeps the questions, now in random order.
            Questions = DesordenarLista(Questions);
        }

        /// <summary>
        /// Fisher-Yates-style draw. It repeatedly moves a random remaining item into a new list
        /// until the source is empty. It is generic, so it works for any element type. An empty
        /// input returns an empty list.
        /// </summary>
        public static List<T> DesordenarLista<T>(List<T> input)
        {
            // _tmpList is the same list object as input, not a copy, so the caller's list is empty
            // once the loop ends.
            List<T> _tmpList = input;
            List<T> _randomList = new List<T>();
            // A new Random is created on every call.
            Random r = new Random();
            int _RandomItem = 0;
            // Each pass moves exactly one item, so the loop runs once per element and stops when
            // the source reaches zero. An input of five questions gives five passes.
            while (_tmpList.Count > 0)
            {
                // Next(0, Count) returns 0 to Count - 1, always a valid index into the shrinking
                // list. With [A, B, C], drawing 1 moves B and leaves [A, C], and the next draw is
                // from 0 to 1.
                _RandomItem = r.Next(0, _tmpList.Count); //Elegir item al azar de origen
                _randomList.Add(_tmpList[_RandomItem]); //lo guardamos en nueva lista
                // RemoveAt shifts the later items down one place, so the next draw's range matches
                // the new Count.
                _tmpList.RemoveAt(_RandomItem); //lo borramos de la lista origen
            }
            return _randomList; //Retornamos la lista con los valores aleatorios
        }
        #endregion

    }
}
