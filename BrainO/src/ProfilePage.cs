/*
 * Builds and runs the profile screen of a game app: the user's name and picture, the best score
 * per game and their sum, a share row, a disconnect button and a Game Center connect toggle. The
 * constructor reads the user record, lays out the controls through layout, then queues loadPoints
 * on the UI thread to fill the score labels. OnAppearing wires the button and tap handlers and the
 * login message, and OnDisappearing removes them again, so the handlers are live only while the
 * page is shown. The user field, totalPoints and islogged are state shared with the handlers.
 * Logging out clears the user data, returns to the home page and opens the login page modally.
 */
using System;
using Xamarin.Forms;
using ImageCircle.Forms.Plugin.Abstractions;
using Xamarinos.GameCenter.Forms;
using Brain_O.Localization;
using System.Collections.Generic;
using Plugin.Connectivity;
using BrainO.Constants;
using static BrainO.Constants.Strings;
using System.Linq;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using BrainO.Pages;
namespace BrainO
{
    /// <summary>
    /// A page built entirely in code; every control is created in a field initializer, so layout
    /// and loadPoints configure the same instances no matter which of them touches a control first.
    /// </summary>
    public class ProfilePage : ContentPage
    {
        /// <summary>
        /// Record of the current user, read once in the constructor; its name, image address,
        /// default flag and stored login data drive layout, OnAppearing and
        /// CheckIfPreviousLoginExists.
        /// </summary>
        UserModel user;
        /// <summary>
        /// Whether Game Center is taken as connected; layout sets it from the platform check and
        /// btnAccessGameCenter_Clicked flips it, and it decides whether that button offers to
        /// connect or to disconnect.
        /// </summary>
        bool islogged;

		/// <summary>
		/// Root of the page; layout places the name bar, picture, Game Center button, score block,
		/// share row and disconnect button in it at positions derived from the screen size.
		/// </summary>
		RelativeLayout MainLayoutRelative { get; set; } = new RelativeLayout();
        Label lblPerfilName { get; set; } = new Label();
        CircleImage UserImage { get; set; } = new CircleImage();
        BtnImgRender btnShareInFacebook { get; set; } = new BtnImgRender();
        BtnImgRender btnDisconnect { get; set; } = new BtnImgRender();
        Xamarin.Forms.Label lblTotalPoints { get; set; } = new Xamarin.Forms.Label();
        /// <summary>
        /// Each game gets a vertical stack of icon, title and points label; layout sets the four
        /// stacks side by side in stackAllItems.
        /// </summary>
        StackLayout stackLayoutMath= new StackLayout();
        LargeImage imgMath= new LargeImage();
        Label lblTitleMath = new Label();
        Xamarin.Forms.Label lblMathPoints = new Xamarin.Forms.Label();
        StackLayout stackLayoutColors = new StackLayout();
        LargeImage imgColors = new LargeImage();
        Label lblTitleColors = new Label();
        Xamarin.Forms.Label lblColorsPoints = new Xamarin.Forms.Label();
        /// <summary>
        /// The WhoIs column shows the Letter game's score: loadPoints writes Score_Letter_Level
        /// into lblWhoIsPoints.
        /// </summary>
        StackLayout stackLayoutWhoIs = new StackLayout();
        LargeImage imgWhoIs = new LargeImage();
        Label lblTitleWhoIs = new Label();
        Xamarin.Forms.Label lblWhoIsPoints = new Xamarin.Forms.Label();
        StackLayout stackLayoutMemory = new StackLayout();
        LargeImage imgMemory = new LargeImage();
        Label lblTitleMemory = new Label();
        Xamarin.Forms.Label lblMemoryPoints = new Xamarin.Forms.Label();
        BtnImgRender btnAccessGameCenter { get; set; } = new BtnImgRender();
        /// <summary>
        /// Attached to the whole share row, icon included, so tapping anywhere in the row runs the
        /// same share logic as the share button.
        /// </summary>
        TapGestureRecognizer gestureRecognizerShareInFace { get; set; } = new TapGestureRecognizer();

        /// <summary>
        /// Controls of the total score block and the divider under it; layout places them in
        /// RelLayoutTotalScore and stackRow1.
        /// </summary>
        Label lblTotalScore { get; set; } = new Label();
        Image imgGood { get; set; } = new Image();
        BoxView lineBoxView { get; set; } = new BoxView();
        RelativeLayout RelLayoutTotalScore { get; set; } = new RelativeLayout();
        StackLayout stackAllItems { get; set; } = new StackLayout();
        StackLayout stackRow1 { get; set; } = new StackLayout();
        StackLayout stackTop { get; set; } = new StackLayout();
        StackLayout stackLayoShareInFace { get; set; } = new StackLayout();
        Image imgFacebookAzul = new Image();
        /// <summary>
        /// Sum of the four best scores, set by loadPoints; it stays 0 until that runs, and both
        /// share handlers refuse to share while it is 0.
        /// </summary>
        double totalPoints;
        /// <summary>
        /// True only while PresentLoginModal awaits the modal push.
        /// </summary>
        bool IsLoginPagePresented;

        public ProfilePage()
        {
            // UserId comes from the statically imported Strings; user must be loaded before
            // layout, which reads its name, image address and default flag.
            user = DependencyService.Get<IUserModelManager>().getUser(UserId);
            // layout is async void: it runs up to its first awaited spacing lookup, then the
            // constructor continues, and the rest of layout, including setting Content, finishes
            // later on the UI thread.
            layout();
            // loadPoints sets label text, so it is posted back to the main thread; it therefore
            // starts only after the constructor has returned.
            Task.Run(async () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    loadPoints();
                });
            });
        }



        /// <summary>
        /// Fills the total and per-game points labels. Scores come from the Game Center score
        /// manager when the platform reports a Game Center connection, otherwise from the local
        /// database manager; each game's figure is its highest score and the total is their sum.
        /// </summary>
        async void loadPoints()
        {
            bool isLocal=true;
            // The score source is fixed by the connection state at the moment of this check.
            if (await DependencyService.Get<IHelperPlataform>().GetIsConnectedToGameCenter())
            {
                isLocal = false;
            }

            // All four start at 0 and stay 0 when no matching score manager is registered.
            double Score_Math_Level = 0;
            double Score_Colors_Level = 0;
            double Score_Memory_Level = 0;
            double Score_Letter_Level = 0;

            IScoreManager scoremanager;
            if (isLocal)
            {
                // Takes the first globally registered IScoreManager of the wanted type;
                // FirstOrDefault gives null when none matches, which skips the score lookup below.
                scoremanager = Xamarinos.DependencyService.GetAll<IScoreManager>(Xamarinos.DependencyFetchTarget.GlobalInstance).Where(x => x.GetScoreManagerType() == ScoreManagerType.LocalDB).FirstOrDefault();
            }
            else
            {
                scoremanager = Xamarinos.DependencyService.GetAll<IScoreManager>(Xamarinos.DependencyFetchTarget.GlobalInstance).Where(x => x.GetScoreManagerType() == ScoreManagerType.GameCenter).FirstOrDefault();
            }

            if (scoremanager != null)
            {
                List<ScoreModel> ScoreDB = scoremanager.GetScores(UserId);
                // Highest score of the type, or 0 when the list holds none of it. Example: Math
                // scores 40 and 75 give 75; with Colors 20, Letter 0 and Memory 30 the total below
                // is 125.
                Score_Math_Level = ScoreDB.Where(x => x.Type == GameType.Math).Select(x => x.Score).OrderByDescending(x => x).FirstOrDefault();
                Score_Colors_Level = ScoreDB.Where(x => x.Type == GameType.Colors).Select(x => x.Score).OrderByDescending(x => x).FirstOrDefault();
                Score_Letter_Level = ScoreDB.Where(x => x.Type == GameType.Letter).Select(x => x.Score).OrderByDescending(x => x).FirstOrDefault();
                Score_Memory_Level = ScoreDB.Where(x => x.Type == GameType.Memory).Select(x => x.Score).OrderByDescending(x => x).FirstOrDefault();

                
            }
            // Summed from the per-game maxima, not from every stored score; with no score manager
            // found it is 0.
            totalPoints = Score_Math_Level + Score_Colors_Level + Score_Letter_Level + Score_Memory_Level;

            // Font sizes follow screen width: with ScreenWidth 400, Convert.ToInt32(16) - 1 + 7
            // gives 22 for the number and 20 for the gray unit text; the per-game labels below use
            // 18 for both spans.
            var totalPointsText = new FormattedString();
            totalPointsText.Spans.Add(new Span
            {
                Text = totalPoints.ToString(),
                ForegroundColor = Color.Black,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 7,
                FontFamily = "Arial Rounded MT Bold",
            });
            totalPointsText.Spans.Add(new Span
            {
                FontFamily = "Arial Rounded MT Bold",
                Text = " Pts.",
                ForegroundColor = Color.Gray,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 5

            });
            // Setting FormattedText replaces whatever the label showed; layout has already added
            // lblTotalPoints to RelLayoutTotalScore before its first await, so the new text
            // appears in place.
            lblTotalPoints.FormattedText = totalPointsText;
            lblTotalPoints.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            lblTotalPoints.HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            lblTotalPoints.VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;

            var mathPointsText = new FormattedString();
            mathPointsText.Spans.Add(new Span
            {
                Text = Score_Math_Level.ToString(),
                ForegroundColor = Color.Black,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 3,
                FontFamily = "Arial Rounded MT Bold",
            });
            mathPointsText.Spans.Add(new Span
            {
                Text = " Pts.",
                ForegroundColor = Color.Gray,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 3,
                FontFamily = "Arial Rounded MT Bold",
            });
            lblMathPoints.FormattedText = mathPointsText;
            lblMathPoints.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;

            var colorsPointsText = new FormattedString();
            colorsPointsText.Spans.Add(new Span
            {
                Text = Score_Colors_Level.ToString(),
                ForegroundColor = Color.Black,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 3,
                FontFamily = "Arial Rounded MT Bold",
            });
            colorsPointsText.Spans.Add(new Span
            {
                Text = " Pts.",
                ForegroundColor = Color.Gray,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 3,
                FontFamily = "Arial Rounded MT Bold",
            });
            lblColorsPoints.FormattedText = colorsPointsText;
            lblColorsPoints.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;

            var whoIsPointsText = new FormattedString();
            whoIsPointsText.Spans.Add(new Span
            {
                Text = Score_Letter_Level.ToString(),
                ForegroundColor = Color.Black,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 3,
                FontFamily = "Arial Rounded MT Bold",
            });
            whoIsPointsText.Spans.Add(new Span
            {
                Text = " Pts.",
                ForegroundColor = Color.Gray,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 3,
                FontFamily = "Arial Rounded MT Bold",
            });
            lblWhoIsPoints.FormattedText = whoIsPointsText;
            lblWhoIsPoints.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;

            var memoryPointsText = new FormattedString();
            memoryPointsText.Spans.Add(new Span
            {
                Text = Score_Memory_Level.ToString(),
                ForegroundColor = Color.Black,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 3,
                FontFamily = "Arial Rounded MT Bold",
            });
            memoryPointsText.Spans.Add(new Span
            {
                Text = " Pts.",
                ForegroundColor = Color.Gray,
                FontSize = System.Convert.ToInt32(App.ScreenWidth * 4 / 100) - 1 + 3,
                FontFamily = "Arial Rounded MT Bold",
            });
            lblMemoryPoints.FormattedText = memoryPointsText;
            lblMemoryPoints.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center;
        }


        /// <summary>
        /// Creates and positions every control. Sizes are percentages of App.ScreenWidth or
        /// App.ScreenHeight, and the main blocks sit in a RelativeLayout with x computed from the
        /// parent width and y, width and height as constants. Four awaited calls read per-game
        /// spacing and one reads the Game Center state, so everything after the first await runs
        /// after the constructor has returned.
        /// </summary>
        private async void layout()
        {
            this.BackgroundImage = "fondo_prize";
            // Base font size: with ScreenWidth 400, 400 * 3.5 / 100 = 14, minus 2 gives 12; from
            // it the name label gets 17, the Math title 11, the other titles 12 and the share
            // button 15.
            var FontSize = System.Convert.ToInt32(App.ScreenWidth * 3.5 / 100) - 2;
            this.Title = Localizator.Localize("ProfilePageTitle");
            this.lblPerfilName.Text = this.user.UserName;
            this.lblPerfilName.TextColor = Color.Black;
            this.lblPerfilName.FontSize = FontSize + 5 ;
            // Same font on iOS and Android; null on Windows Phone leaves the platform default
            // font.
            this.lblPerfilName.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            this.lblPerfilName.HeightRequest = (5 * App.ScreenHeight / 100);
            this.lblPerfilName.HorizontalTextAlignment = TextAlignment.Center;
            this.lblPerfilName.VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center;
            this.lblPerfilName.BackgroundColor = Color.FromHex("#90A4AE");



            // With no image address the bundled placeholder is shown; otherwise the picture is
            // loaded from the address and cached for five days. new Uri throws UriFormatException
            // on an address it cannot parse. OnAppearing repeats this same choice.
            if (string.IsNullOrEmpty(this.user.ImageUrl))
            {
                this.UserImage.Source = ImageSource.FromFile("icon_loading");
                this.UserImage.Aspect = Aspect.AspectFit;
            }
            else
            {
                this.UserImage.Source = new UriImageSource
                {
                    Uri = new Uri(this.user.ImageUrl),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(5, 0, 0, 0)
                };
            }
            // AspectFit is applied here for both image choices; with the white border of thickness
            // 3 the picture shows as a ringed circle.
            this.UserImage.HorizontalOptions = LayoutOptions.Center;
            this.UserImage.Aspect = Aspect.AspectFit;
            this.UserImage.BorderColor = Color.White;
            this.UserImage.BorderThickness = 3;
            this.lineBoxView.Color = Color.Gray;
            this.lineBoxView.HeightRequest = 1;
            // Divider is 1 unit tall and 90% of screen width wide, 360 on a 400-wide screen.
            this.lineBoxView.WidthRequest = ((90 * App.ScreenWidth) / 100);
            this.lineBoxView.HorizontalOptions = LayoutOptions.CenterAndExpand;
            this.lineBoxView.VerticalOptions = LayoutOptions.CenterAndExpand;


            this.lblTotalScore.Text = Localizator.Localize("ProfilePageScoreTotalLbl");
            this.lblTotalScore.TextColor = Color.Black;
            this.lblTotalScore.FontSize = FontSize;
            this.lblTotalScore.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            this.lblTotalScore.HorizontalTextAlignment = TextAlignment.Center;
            this.lblTotalScore.HorizontalOptions = LayoutOptions.CenterAndExpand;
            this.lblTotalScore.VerticalOptions = LayoutOptions.CenterAndExpand;
            this.RelLayoutTotalScore.Padding = new Thickness(0, 0, 0, 0);

            this.imgGood.Aspect = Aspect.AspectFit;
            this.imgGood.Source = ImageSource.FromFile("icon_score_gray_1");
            imgGood.HorizontalOptions = LayoutOptions.CenterAndExpand;
            imgGood.VerticalOptions = LayoutOptions.CenterAndExpand;

            // x is parent width minus 73% of it, so 27% in; on a 400-wide parent that is 108. The
            // icon is a square with side 7% of screen height, 5 from the top.
            RelLayoutTotalScore.Children.Add(imgGood,
                      Constraint.RelativeToParent((parent) =>
                      {
                          return ((parent.Width - (73 * parent.Width) / 100) );
                      }),
                      Constraint.Constant((5)),
                      Constraint.Constant((7 * App.ScreenHeight) / 100),
                      Constraint.Constant((7 * App.ScreenHeight) / 100));



            // Title starts 42% in and the points label 41% in and 3% of screen height down, so the
            // number sits beneath the title, right of the icon.
            RelLayoutTotalScore.Children.Add(lblTotalScore,
                      Constraint.RelativeToParent((parent) =>
                      {
                          return ((parent.Width - (58 * parent.Width) / 100));
                      }),
                      Constraint.Constant((5)),
                      Constraint.Constant((100)),
                      Constraint.Constant((20)));

            RelLayoutTotalScore.Children.Add(lblTotalPoints,
                      Constraint.RelativeToParent((parent) =>
                      {
                          return ((parent.Width - (59 * parent.Width) / 100));
                      }),
                      Constraint.Constant((3 * App.ScreenHeight) / 100),
                      Constraint.Constant((100)),
                      Constraint.Constant((30)));

            this.RelLayoutTotalScore.HeightRequest = (9 * App.ScreenHeight) / 100;
            this.RelLayoutTotalScore.BackgroundColor = Color.White;
            this.RelLayoutTotalScore.HorizontalOptions = LayoutOptions.CenterAndExpand;
            this.RelLayoutTotalScore.VerticalOptions = LayoutOptions.CenterAndExpand;

            this.imgMath.Aspect = Aspect.AspectFit;
            this.imgColors.Aspect = Aspect.AspectFit;
            this.imgWhoIs.Aspect = Aspect.AspectFit;
            this.imgMemory.Aspect = Aspect.AspectFit;
            // All four game icons are squares with side 7% of screen height; with ScreenHeight 700
            // that is 49.
            this.imgMath.HeightRequest =this.imgMath.WidthRequest =  imgColors.HeightRequest= imgColors.WidthRequest = imgWhoIs.HeightRequest = imgWhoIs.WidthRequest = imgMemory.HeightRequest = imgMemory.WidthRequest = (7 * App.ScreenHeight) / 100;
            this.imgMath.Source = ImageSource.FromFile("icon_gray_4");
            this.lblTitleMath.Text = Localizator.Localize("ProfilePageMathLbl");
            this.lblTitleMath.TextColor = Color.Black;
            this.lblTitleMath.FontSize =  FontSize -1;
            this.lblTitleMath.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            this.lblTitleMath.HorizontalTextAlignment = TextAlignment.Center;
            this.stackLayoutMath.Padding = new Thickness(0, 0, 0, 0);
            this.stackLayoutMath.Children.Add(imgMath);
            this.stackLayoutMath.Children.Add(lblTitleMath);
            this.stackLayoutMath.Children.Add(lblMathPoints);

            this.stackLayoutMath.Orientation = StackOrientation.Vertical;
            // First await in layout: from here on the method resumes after the constructor has
            // returned. Each game stack's spacing comes from the platform helper; the zeros set
            // below for the other three stacks hold only until their own awaited value replaces
            // them.
            stackLayoutMath.Spacing = await DependencyService.Get<IHelperPlataform>().GetSpacing();
            stackLayoutColors.Spacing = 0;
            stackLayoutWhoIs.Spacing = 0;
            stackLayoutMemory.Spacing = 0;

            this.imgColors.Source = ImageSource.FromFile("icon_gray_1");
            this.lblTitleColors.Text = Localizator.Localize("ProfilePageColorsLbl");
            this.lblTitleColors.TextColor = Color.Black;
            this.lblTitleColors.FontSize = FontSize ;
            this.lblTitleColors.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            this.lblTitleColors.HorizontalTextAlignment = TextAlignment.Center;
            this.stackLayoutColors.Padding = new Thickness(0, 0, 0, 0);
            this.stackLayoutColors.Children.Add(imgColors);
            this.stackLayoutColors.Children.Add(lblTitleColors);
            this.stackLayoutColors.Children.Add(lblColorsPoints);

            this.stackLayoutColors.Orientation = StackOrientation.Vertical;
            stackLayoutColors.Spacing = await DependencyService.Get<IHelperPlataform>().GetSpacing();



            this.imgWhoIs.Source = ImageSource.FromFile("icon_gray_2");
            this.lblTitleWhoIs.Text = Localizator.Localize("ProfilePageSoupLbl");
            this.lblTitleWhoIs.TextColor = Color.Black;
            this.lblTitleWhoIs.FontSize =  FontSize;
            this.lblTitleWhoIs.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            this.lblTitleWhoIs.HorizontalTextAlignment = TextAlignment.Center;
            this.stackLayoutWhoIs.Padding = new Thickness(0, 0, 0, 0);
            this.stackLayoutWhoIs.Children.Add(imgWhoIs);
            this.stackLayoutWhoIs.Children.Add(lblTitleWhoIs);
            this.stackLayoutWhoIs.Children.Add(lblWhoIsPoints);

            this.stackLayoutWhoIs.Orientation = StackOrientation.Vertical;
            stackLayoutWhoIs.Spacing = await DependencyService.Get<IHelperPlataform>().GetSpacing();

            this.imgMemory.Source = ImageSource.FromFile("icon_gray_3");
            this.lblTitleMemory.Text = Localizator.Localize("ProfilePageMemoryLbl");
            this.lblTitleMemory.TextColor = Color.Black;
            this.lblTitleMemory.FontSize =  FontSize  ;
            this.lblTitleMemory.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            this.lblTitleMemory.HorizontalTextAlignment = TextAlignment.Center;
            this.stackLayoutMemory.Padding = new Thickness(0, 0, 0, 0);
            this.stackLayoutMemory.Children.Add(imgMemory);
            this.stackLayoutMemory.Children.Add(lblTitleMemory);
            this.stackLayoutMemory.Children.Add(lblMemoryPoints);

            this.stackLayoutMemory.Orientation = StackOrientation.Vertical;
            stackLayoutMemory.Spacing = await DependencyService.Get<IHelperPlataform>().GetSpacing();

            // Top padding 5 separates the game columns from the divider above them.
            this.stackAllItems.Padding = new Thickness(0, 5, 0, 0);
            this.stackAllItems.Children.Add(stackLayoutMath);
            this.stackAllItems.Children.Add(stackLayoutColors);
            this.stackAllItems.Children.Add(stackLayoutWhoIs);
            this.stackAllItems.Children.Add(stackLayoutMemory);
            // Gap between the game columns is 8% of screen width, 32 on a 400-wide screen.
            this.stackAllItems.Spacing = (8 * App.ScreenWidth / 100);
            this.stackAllItems.Orientation = StackOrientation.Horizontal;
            this.stackAllItems.VerticalOptions = LayoutOptions.CenterAndExpand;
            this.stackAllItems.HorizontalOptions = LayoutOptions.CenterAndExpand;

            // Stacks the total score block, divider and game columns with no gap between them, at
            // the full screen width.
            this.stackRow1.Padding = new Thickness(0, 0, 0, 0);
            this.stackRow1.Spacing = 0;
            this.stackRow1.Children.Add(this.RelLayoutTotalScore);
            this.stackRow1.Children.Add(this.lineBoxView);
            this.stackRow1.Children.Add(this.stackAllItems);
            this.stackRow1.Orientation = StackOrientation.Vertical;
            this.stackRow1.BackgroundColor = Color.White;
            this.stackRow1.HorizontalOptions = LayoutOptions.StartAndExpand;
            this.stackRow1.VerticalOptions = LayoutOptions.CenterAndExpand;
            this.stackRow1.WidthRequest = (App.ScreenWidth);





            this.btnShareInFacebook.Text = Localizator.Localize("ProfilePageShareFacebtn");
            this.btnShareInFacebook.TextColor = Color.FromHex("#01579B");
            this.btnShareInFacebook.FontSize = FontSize + 3;
            this.btnShareInFacebook.BackgroundColor = Color.Transparent;
            this.btnShareInFacebook.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            this.btnShareInFacebook.VerticalOptions = LayoutOptions.CenterAndExpand;
            this.btnShareInFacebook.HorizontalOptions = LayoutOptions.StartAndExpand;
            // Share button is 60% of screen width wide and 10% of screen height tall.
            this.btnShareInFacebook.WidthRequest = (60 * App.ScreenWidth / 100);
            this.btnShareInFacebook.HeightRequest = (10 * App.ScreenHeight / 100);

            // For the default user the share icon and button are hidden, while the row and its tap
            // recognizer are still added below.
            if (this.user.IsDefaultUser)
            {
                this.imgFacebookAzul.IsVisible = false;
                this.btnShareInFacebook.IsVisible = false;
            }

            this.imgFacebookAzul.Source = ImageSource.FromFile("icon_facebook_azul");
            // Share icon is a square with side 8% of screen width, 32 on a 400-wide screen.
            this.imgFacebookAzul.HeightRequest = this.imgFacebookAzul.WidthRequest = ((8 * App.ScreenWidth) / 100);
            this.imgFacebookAzul.HorizontalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;
            this.imgFacebookAzul.VerticalOptions = Xamarin.Forms.LayoutOptions.CenterAndExpand;

            this.stackLayoShareInFace.Orientation = Xamarin.Forms.StackOrientation.Horizontal;
            this.stackLayoShareInFace.Spacing = 0;
            this.stackLayoShareInFace.Children.Add(this.imgFacebookAzul);
            this.stackLayoShareInFace.Children.Add(this.btnShareInFacebook);
            this.stackLayoShareInFace.GestureRecognizers.Add(this.gestureRecognizerShareInFace);


            // A non-default user gets the image button with Facebook artwork and the disconnect
            // label; the default user gets a plain blue text button whose label is padded with
            // nine spaces on each side to widen it.
            if (!this.user.IsDefaultUser)
            {
                this.btnDisconnect.Source = "boton_fb_1";
                this.btnDisconnect.SourcePress = "boton_fb_press_1";
                this.btnDisconnect.SourceDisabled = "boton_fb_1_disabled";
                this.btnDisconnect.Image = new FileImageSource { File = "icon_facebook_blanco" };
                this.btnDisconnect.FontSize = FontSize;
                this.btnDisconnect.Text = Localizator.Localize("ProfilePageDisconnectBtn");
                this.btnDisconnect.TextColor = Color.White;
                this.btnDisconnect.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
                this.btnDisconnect.VerticalOptions = LayoutOptions.EndAndExpand;
                this.btnDisconnect.HorizontalOptions = LayoutOptions.CenterAndExpand;
            }
            else
            {
                this.btnDisconnect.Text = "         " + Localizator.Localize("Disconnect_ButtonMP") + "         ";
                this.btnDisconnect.TextColor = Color.White;
                this.btnDisconnect.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
                this.btnDisconnect.FontSize = FontSize;
                this.btnDisconnect.BackgroundColor = Color.FromHex("0067aa");
            }

            // Connect button uses the login artwork with its pressed variant and the same disabled
            // artwork as the Facebook button.
            this.btnAccessGameCenter.Source = "boton_login";
            this.btnAccessGameCenter.SourcePress = "boton_login_press";
            this.btnAccessGameCenter.SourceDisabled = "boton_fb_1_disabled";
            this.btnAccessGameCenter.FontSize = FontSize ;
            // The button wording and islogged follow the platform's current Game Center state;
            // btnAccessGameCenter_Clicked reads islogged to choose between connecting and
            // disconnecting.
            if (await DependencyService.Get<IHelperPlataform>().GetIsConnectedToGameCenter())
            {
                this.btnAccessGameCenter.Text = Localizator.Localize("ProfileDisconnectGameCenterBtn");
                this.islogged = true;
            }
            
                else
            {
                this.btnAccessGameCenter.Text = Localizator.Localize("ProfileConnectGameCenterBtn");
                this.islogged = false;
            }
                
            this.btnAccessGameCenter.TextColor = Color.White;
            this.btnAccessGameCenter.FontFamily = Device.OnPlatform(iOS: "Arial Rounded MT Bold", Android: "Arial Rounded MT Bold", WinPhone: null);
            this.btnAccessGameCenter.HeightRequest = (8 * App.ScreenHeight / 100);
            this.btnAccessGameCenter.WidthRequest = (55 * App.ScreenWidth / 100);
            this.btnAccessGameCenter.VerticalOptions = LayoutOptions.EndAndExpand;
            this.btnAccessGameCenter.HorizontalOptions = LayoutOptions.CenterAndExpand;

            this.stackTop.Padding = new Thickness(0, 0, 0, 0);
            this.stackTop.BackgroundColor = Color.White;
            this.stackTop.Children.Add(this.lblPerfilName);


            // x is parent.Width - parent.Width, which is 0; the name bar spans the full screen
            // width and is 5% of screen width tall.
            this.MainLayoutRelative.Children.Add(this.stackTop, Constraint.RelativeToParent(parent => parent.Width - parent.Width),
                                                Constraint.Constant(0),
                                                Constraint.Constant(App.ScreenWidth),
                                                Constraint.Constant(5 * App.ScreenWidth / 100));


            // Picture starts 35% in and is 30% of screen width wide, so on a parent as wide as the
            // screen its center is at 50%; on 400 that is x 140 and size 120.
            this.MainLayoutRelative.Children.Add(UserImage, Constraint.RelativeToParent(parent => parent.Width - (65 * parent.Width / 100)),
                                                Constraint.Constant(10 * App.ScreenHeight/100),
                                                Constraint.Constant(30* App.ScreenWidth /100),
                                                Constraint.Constant(30 * App.ScreenWidth / 100));


            var stclay = new StackLayout();
            stclay.HorizontalOptions = LayoutOptions.CenterAndExpand;
            stclay.Children.Add(btnAccessGameCenter);
            // The Game Center button's stack starts 15% in and spans 70% of the width, which
            // centers it; the blocks below follow at 41%, 70% and 78% of screen height.
            this.MainLayoutRelative.Children.Add(stclay, Constraint.RelativeToParent(parent => parent.Width - (85 * parent.Width / 100)),
                                                Constraint.Constant(32 * App.ScreenHeight / 100),
                                                Constraint.Constant(70 * App.ScreenWidth / 100),
                                                Constraint.Constant(12 * App.ScreenWidth / 100));
            

            // Parent width minus 100% of it is 0, so the score block starts at the left edge and
            // fills the screen width.
            this.MainLayoutRelative.Children.Add(stackRow1, Constraint.RelativeToParent(parent => parent.Width - (100 * parent.Width / 100)),
                                                Constraint.Constant(41 * App.ScreenHeight / 100),
                                                Constraint.Constant(100 * App.ScreenWidth / 100),
                                                Constraint.Constant(40 * App.ScreenWidth / 100));
            this.MainLayoutRelative.Children.Add(stackLayoShareInFace, Constraint.RelativeToParent(parent => parent.Width - (85 * parent.Width / 100)), 
                                                Constraint.Constant(70 * App.ScreenHeight / 100),
                                                Constraint.Constant(70 * App.ScreenWidth / 100),
                                                Constraint.Constant(10 * App.ScreenWidth / 100));

            // Disconnect button starts 10% in and spans 80% of screen width, which centers it.
            this.MainLayoutRelative.Children.Add(btnDisconnect, Constraint.RelativeToParent(parent => parent.Width - (90 * parent.Width / 100)),
                                                Constraint.Constant(78 * App.ScreenHeight / 100),
                                                Constraint.Constant(80 * App.ScreenWidth / 100),
                                                Constraint.Constant(10 * App.ScreenWidth / 100));

            // Content is assigned only after every await above completes, so the page shows no
            // content until then.
            this.Content = this.MainLayoutRelative;

        }

        /// <summary>
        /// Handlers are attached each time the page appears and detached in OnDisappearing, so a
        /// page shown twice never fires a handler twice. When the app is not logged in, a stored
        /// login is tried first and the login page is shown only if that fails.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            this.btnDisconnect.Clicked += btnDisconnect_Clicked;
            this.btnShareInFacebook.Clicked += BtnShareInFacebook_Clicked;
            this.gestureRecognizerShareInFace.Tapped += GestureRecognizerShareInFace_Tapped;
            this.btnAccessGameCenter.Clicked += btnAccessGameCenter_Clicked;

          

            // This is subscribed before the Send below, so a restored login reaches OnLoginSuccess
            // on this page. Sender and receiver build the message name from the same localized
            // key, so both must resolve it in the same culture to match.
            MessagingCenter.Subscribe<UserModel>(this, Localizator.Localize("ProfilePageLoginSuccess"), OnLoginSuccess);
            // If all four stored login fields are present and the native token can be rebuilt, the
            // stored user becomes App.FacebookCurrentUserData, the picture is refreshed and the
            // login message is sent; otherwise the login page is presented.
            if (!App.IsLoggedIn)
            {
                var isPreviousLoginAvailable = await this.CheckIfPreviousLoginExists();
                if (!isPreviousLoginAvailable)
                {
                    PresentLoginModal();
                }
                else
                {
                    App.FacebookCurrentUserData = this.user;
                    if (string.IsNullOrEmpty(this.user.ImageUrl))
                    {
                        this.UserImage.Source = ImageSource.FromFile("icon_loading");
                        this.UserImage.Aspect = Aspect.AspectFit;
                    }
                    else
                    {
                        this.UserImage.Source = new UriImageSource
                        {
                            Uri = new Uri(this.user.ImageUrl),
                            CachingEnabled = true,
                            CacheValidity = new TimeSpan(5, 0, 0, 0)
                        };
                    }
                    // OnLoginSuccess, reached through the subscription above, then starts a Game
                    // Center login when Game Center is available.
                    MessagingCenter.Send(this.user, Localizator.Localize("ProfilePageLoginSuccess"));
                }
            }
            else
            {
                // Already logged in: only the picture is refreshed, with the same placeholder or
                // five-day cached choice as in layout.
                if (string.IsNullOrEmpty(this.user.ImageUrl))
                {
                    this.UserImage.Source = ImageSource.FromFile("icon_loading");
                    this.UserImage.Aspect = Aspect.AspectFit;
                }
                else
                {
                    this.UserImage.Source = new UriImageSource
                    {
                        Uri = new Uri(this.user.ImageUrl),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(5, 0, 0, 0)
                    };
                }
            }


        }

        /// <summary>
        /// Shares the total score. It needs a network connection and a nonzero totalPoints; without
        /// a connection a toast is shown, and with a zero total a no-data toast is shown instead.
        /// </summary>
        private async void BtnShareInFacebook_Clicked(object sender, EventArgs e)
        {
            if (App.SoundButtons)
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");

            if (CrossConnectivity.Current.IsConnected)
            {
                if (this.totalPoints == 0)
                {
                    await AlertManager.ShowToastNotDataToShare();
                    return;
                }
                // Message is the localized caption, a space and the total as formatted by
                // double.ToString; a total of 125 gives the caption followed by " 125".
                var msg = Localizator.Localize("ProfileCurrentScore") + " " + this.totalPoints;

                await AlertManager.ShowCustomAlertShareMsgFB(Localizator.Localize("ProfileShareInFace"), msg);
                GC.Collect();
            }
            else
            {
                await AlertManager.ShowToastCustom(Localizator.Localize("MsjAlertTagWifi"));
            }
        }

        /// <summary>
        /// Removes exactly the handlers OnAppearing added; the unsubscribe builds its message name
        /// from the same localized key, so it only matches while the culture is unchanged.
        /// </summary>
        protected async override void OnDisappearing()
        {
            base.OnDisappearing();
            this.btnDisconnect.Clicked -= btnDisconnect_Clicked;
            this.btnShareInFacebook.Clicked -= BtnShareInFacebook_Clicked;
            this.gestureRecognizerShareInFace.Tapped -= GestureRecognizerShareInFace_Tapped;
            this.btnAccessGameCenter.Clicked -= btnAccessGameCenter_Clicked;
            MessagingCenter.Unsubscribe<UserModel>(this, Localizator.Localize("ProfilePageLoginSuccess"));
            // A page only covered by another one is still on the shown stack and keeps its
            // controls for when it shows again.
            if (!App.Navigation.NavigationStack.Contains(this))
            {
                this.Dispose();
            }
            // Forces a collection after each disappearance, whether or not the page was disposed
            // above.
            GC.Collect();
        }

        /// <summary>
        /// Releases the page's control references and suppresses finalization for this instance;
        /// OnDisappearing calls it once the page has left the navigation stack.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When disposing is true the listed control fields are set to null, so this instance must
        /// not be shown again. UserImage, the total score block controls and the share row controls
        /// keep their references.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.MainLayoutRelative = null;
                this.lblPerfilName = null;
                this.btnShareInFacebook = null;
                this.btnDisconnect = null;
                this.lblTotalPoints = null;
                this.stackLayoutMath = null;
                this.imgMath = null;
                this.lblTitleMath = null;
                this.lblMathPoints = null;
                this.stackLayoutColors = null;
                this.imgColors = null;
                this.lblTitleColors = null;
                this.lblColorsPoints = null;
                this.stackLayoutWhoIs = null;
                this.imgWhoIs = null;
                this.lblTitleWhoIs = null;
                this.lblWhoIsPoints = null;
                this.stackLayoutMemory = null;
                this.imgMemory = null;
                this.lblTitleMemory = null;
                this.lblMemoryPoints = null;
                this.btnAccessGameCenter = null;
            }
        }

        /// <summary>
        /// Logs the user out, but only when the confirm alert returns 1; any other result does
        /// nothing. If the Facebook logout reports failure, no state changes.
        /// </summary>
        private async void btnDisconnect_Clicked(object sender, EventArgs e)
        {
            if (App.SoundButtons)
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");

            var result = await AlertManager.ShowCustomAlertDisconnectFB(Localizator.Localize("ProfilePageAlertLeaveApp"));

            if (result == 1)
            {
                var isLogout = await App.FacebookManager.FacebookLogout();
                if (isLogout)
                {
                    if (Xamarinos.GameCenter.Forms.CrossGameCenterManager.Current.IsGameCenterAvailable)
                    {
                        // Not awaited here, so the steps below run without waiting for the Game
                        // Center logout to finish.
                        Xamarinos.GameCenter.Forms.CrossGameCenterManager.Current.LogOut();
                    }
                    // Clears the stored user id and current user data, then OnLoginSuccess(null)
                    // blanks the picture before the master page navigates home and the login page
                    // opens.
                    Strings.UserId = string.Empty;
                    App.FacebookCurrentUserData = null;
                    OnLoginSuccess(null);
                    ((App.MainApp.MainPage as Pages.MasterPage)).NavigateTo(new FlyOutMenuItem { Title = Localizator.Localize("ProfilePageHomeItem"), TargetType = Strings.PageToShow.MainPage, IconSource = "icon_menu_home" });
                    this.PresentLoginModal();
                }
            }
        }

        /// <summary>
        /// A tap on the share row does the same as the share button: a connection and a nonzero
        /// total are required, otherwise a toast is shown.
        /// </summary>
        private async void GestureRecognizerShareInFace_Tapped(object sender, EventArgs e)
        {
            if (App.SoundButtons)
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");

            if (CrossConnectivity.Current.IsConnected)
            {
                if (this.totalPoints == 0)
                {
                    await AlertManager.ShowToastNotDataToShare();
                    return;
                }
                var msg = Localizator.Localize("ProfileCurrentScore") + " " + this.totalPoints;

                await AlertManager.ShowCustomAlertShareMsgFB(Localizator.Localize("ProfileShareInFace"), msg);

                GC.Collect();
            }
            else
            {
                await AlertManager.ShowToastCustom(Localizator.Localize("MsjAlertTagWifi"));
            }
        }

        /// <summary>
        /// Sets IsLoginPagePresented for the span of the awaited modal push of a new LoginPage,
        /// then clears it.
        /// </summary>
        private async void PresentLoginModal()
        {
            this.IsLoginPagePresented = true;
            await Navigation.PushModalAsync(new LoginPage());
            this.IsLoginPagePresented = false;
        }

        /// <summary>
        /// Returns false at once if any of user name, Facebook token, image address or user id is
        /// null, empty or whitespace; only with all four present does it ask the Facebook manager
        /// to rebuild the native token and return that result.
        /// </summary>
        private async Task<bool> CheckIfPreviousLoginExists()
        {
            if (string.IsNullOrWhiteSpace(this.user.UserName) ||
                string.IsNullOrWhiteSpace(this.user.FBUserToken) ||
                string.IsNullOrWhiteSpace(this.user.ImageUrl) ||
                string.IsNullOrWhiteSpace(this.user.UserId))
            {
                return false;
            }

            return await App.FacebookManager.RecreateNativeToken(this.user.FBUserToken, this.user.UserId);
        }

        /// <summary>
        /// Handler for the login message, also called directly with null by the disconnect handler.
        /// Null clears the picture source and stops; any user starts a Game Center login when Game
        /// Center is available, without awaiting it.
        /// </summary>
        private void OnLoginSuccess(UserModel data)
        {
            if (data == null)
            {
                this.UserImage.Source = string.Empty;
                return;
            }
            if (Xamarinos.GameCenter.Forms.CrossGameCenterManager.Current.IsGameCenterAvailable)
            {
                Xamarinos.GameCenter.Forms.CrossGameCenterManager.Current.LogIn();
            }
        }


        /// <summary>
        /// Toggles the Game Center connection. Without network only a toast is shown. islogged
        /// picks the disconnect or connect confirm; only result 1 continues, and only when Game
        /// Center is available does anything change.
        /// </summary>
        private async void btnAccessGameCenter_Clicked(object sender, EventArgs e)
        {
            if (App.SoundButtons)
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");

            if (CrossConnectivity.Current.IsConnected)
            {
                
                if (this.islogged)
                {
                    var result = await AlertManager.ShowCustomAlertDisconnectFB(Localizator.Localize("ProfileTagDisconnect"));

                    if (result == 1)
                    {
                        if (Xamarinos.GameCenter.Forms.CrossGameCenterManager.Current.IsGameCenterAvailable)
                        {
                            // After the awaited logout the page is always marked disconnected and
                            // the button offers to connect again.
                            await Xamarinos.GameCenter.Forms.CrossGameCenterManager.Current.LogOut();
                            this.islogged = false;
                            this.btnAccessGameCenter.Text = Localizator.Localize("ProfileConnectGameCenterBtn"); ;
                        }
                    }
                }
                else
                {
                    var result = await AlertManager.ShowCustomAlertDisconnectFB(Localizator.Localize("ProfileTagConnect"));

                    if (result == 1)
                    {
                        if (Xamarinos.GameCenter.Forms.CrossGameCenterManager.Current.IsGameCenterAvailable)
                        {
                            // LogIn returns whether the login succeeded; only true marks the page
                            // connected, while false shows a toast and keeps the connect wording.
                            var islog = await Xamarinos.GameCenter.Forms.CrossGameCenterManager.Current.LogIn(); 
                            if (islog)
                            {
                                this.islogged = true;
                                this.btnAccessGameCenter.Text = Localizator.Localize("ProfileDisconnectGameCenterBtn"); 
                            }
                            else
                            {
                                await AlertManager.GameCenterToastNoConnect();
                                this.islogged = false;
                                this.btnAccessGameCenter.Text = Localizator.Localize("ProfileConnectGameCenterBtn"); 
                
                            }
                                
                        }
                    }
                }

            }
                else
                {
                    await AlertManager.ShowToastCustom(Localizator.Localize("MsjAlertTagWifi"));
                }
        }

    }
}
