/*
 * Builds a page that lists the player's stored scores grouped by day, lets the player filter them
 * by date, and, when the game-center service is logged in, shows four leaderboard rows. The
 * constructor first lays out every control, then LoadStatsList reads scores from the
 * local-database score manager on a background task, groups them per day and hands them to the
 * list on the main thread. Calendar_DateSelected filters the same StatsList for the picked day
 * with the same grouping. Tapping a score row builds a share message, and the bottom bar either
 * navigates to the scores page or plays a sound. OnAppearing attaches the bar handlers and starts
 * or stops menu music; OnDisappearing detaches them and disposes the page once it has left the
 * navigation stack.
 */
using System;
using System.Linq;
using Brain_O.Localization;
using BrainO.Helpers;
using BrainO.Core;
using Xamarin.Forms;
using BrainO.Views;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Plugin.Connectivity;
using Xamarinos;
using BrainO.Constants;
using Xamarinos.GameCenter.Forms;
using DependencyService = Xamarin.Forms.DependencyService;

namespace BrainO.Pages
{
    /// <summary>
    /// IDisposable here only drops references to the page's controls. OnDisappearing calls Dispose
    /// once the page is no longer on the navigation stack.
    /// </summary>
    public class StatsPage : ContentPage, IDisposable
    {
        #region Lists of data
        /// <summary>
        /// Full, ungrouped list of the user's scores built by LoadStatsList. Calendar_DateSelected
        /// filters this collection, so a date pick only sees scores loaded here. Each load replaces
        /// it with a new collection rather than refilling it.
        /// </summary>
        public ObservableCollection<StatsVM> StatsList { get; set; }
        /// <summary>
        /// Per-day groups shown when no date filter is active. Each group's Key is the day's short
        /// date string, which the list binds for its section headers.
        /// </summary>
        public List<Grouping<string, StatsVM>> StatsListGrouped { get; set; }
        public BrainO.Core.StatsM statsM { get; set; }
        #endregion

        #region Graphical elements
        /// <summary>
        /// Leaderboard buttons are configured on every layout but only placed on the page inside
        /// the logged-in branch of Layout.
        /// </summary>
        BtnImgRender MathButton { get; set; } = new BtnImgRender();

        BtnImgRender ColorsButton { get; set; } = new BtnImgRender();

        BtnImgRender WhoIsButton { get; set; } = new BtnImgRender();

        BtnImgRender MemoryButton { get; set; } = new BtnImgRender();

        Label TitleLabel { get; set; } = new Label();

        Label DateLabel { get; set; } = new Label();

        ListView ListViewStats { get; set; } = new ListView();

        /// <summary>
        /// Its DateSelected event drives Calendar_DateSelected, which reads this picker's Date
        /// directly rather than the event args.
        /// </summary>
        DatePicker Calendar { get; set; } = new DatePicker();

        /// <summary>
        /// Shows the date the layout was built, taken from the clock, not from any stored score.
        /// </summary>
        Label lblLastUpdated { get; set; } = new Label();

        BtnImgRender btnScores { get; set; } = new BtnImgRender();

        BtnImgRender btnScoreHistory { get; set; } = new BtnImgRender();

        StackLayout stacklayout { get; set; } = new StackLayout();

        Label lblHeightSpace { get; set; } = new Label();

        /// <summary>
        /// One recognizer per leaderboard row. Each is attached to the whole row stack, so a tap on
        /// the icon or on the background also opens that row's leaderboard.
        /// </summary>
        TapGestureRecognizer MathBoardClickGesture { get; set; } = new TapGestureRecognizer();
        TapGestureRecognizer ColorsBoardClickGesture { get; set; } = new TapGestureRecognizer();
        TapGestureRecognizer WhoIsBoardClickGesture { get; set; } = new TapGestureRecognizer();
        TapGestureRecognizer MemoryBoardClickGesture { get; set; } = new TapGestureRecognizer();

        /// <summary>
        /// Each leaderboard row is a horizontal stack holding an icon image and its game button.
        /// </summary>
        StackLayout stackMathLeaderboard { get; set; } = new StackLayout();
        LargeImage imgMathboard { get; set; } = new LargeImage();

        StackLayout stackColorsLeaderboard { get; set; } = new StackLayout();
        LargeImage imgColorsboard { get; set; } = new LargeImage();

        StackLayout stackWhoIsLeaderboard { get; set; } = new StackLayout();
        LargeImage imgWhoIsboard { get; set; } = new LargeImage();

        StackLayout stackMemoryLeaderboard { get; set; } = new StackLayout();
        LargeImage imgMemoryboard { get; set; } = new LargeImage();
        #endregion

        /// <summary>
        /// Creates an instance of StatsPage
        /// </summary>
        public StatsPage()
        {
           
            // Layout must run first. It sets the list's grouping and templates and places it on
            // the page before the background load assigns ItemsSource. Layout contains no await,
            // so although it is marked async it runs to completion before LoadStatsList starts.
            Layout();
            LoadStatsList();

        }

        /// <summary>
        /// Loads the stats list.
        /// </summary>
        public void LoadStatsList()
        {

            // The store read runs on a thread-pool thread, so the constructor returns without
            // waiting. Results reach the list later through the main-thread dispatch below.
            Task.Run(() =>
            {
                StatsList = new ObservableCollection<StatsVM>();


                // Only the first globally registered score manager that reports LocalDB is used.
                // If there is none, nothing is loaded and the list is left without items.
                var scoreManager = Xamarinos.DependencyService.GetAll<IScoreManager>(Xamarinos.DependencyFetchTarget.GlobalInstance).Where(x => x.GetScoreManagerType() == ScoreManagerType.LocalDB).FirstOrDefault();

                if (scoreManager != null)
                {

                    // Scores are requested for the current Strings.UserId only.
                    var ItemEntries = scoreManager.GetScores(Strings.UserId);
                    int counter = 0;
                    foreach (var score in ItemEntries)
                    {

                        // The date is rebuilt from year, month and day, which drops the time of
                        // day. All scores from one day therefore share one DatePlay and fall into
                        // one group. For example, scores at 10:15 and at 18:40 on the same day
                        // both become midnight of that day.
                        StatsList.Add(new StatsVM(new BrainO.Core.StatsM { GameName = score.Type.ToString(), Score = score.Score, DatePlay = new DateTime(score.Date.Year, score.Date.Month, score.Date.Day) }));
                        counter = counter + 1;
                    }

                    // With no scores, a single placeholder row is added so the list still shows
                    // today's header. Its empty GameName makes a tap on it do nothing in
                    // ListViewStats_ItemTapped. Its DatePlay keeps the time of day, unlike loaded
                    // rows, but the header shows only the short date.
                    if (StatsList.Count == 0)
                    {
                        StatsList.Add(new StatsVM(new BrainO.Core.StatsM { GameName = "", Score = 0, DatePlay = DateTime.Now }));
                    }


                    // Sorting before grouping puts the groups oldest day first, because grouping
                    // keeps the order in which keys first appear. For example, dates 3rd, 1st, 3rd
                    // sort to 1st, 3rd, 3rd and give a 1st group with one row, then a 3rd group
                    // with two rows.
                    var sorted = from stats in StatsList
                                 orderby stats.DatePlay ascending
                                 group stats by stats.DatePlay into MyGrouping
                                 select new Grouping<string, StatsVM>(MyGrouping.Key.ToShortDateString(), MyGrouping);


                    // Copying the query into a list runs it once here on the background thread,
                    // rather than each time the list enumerates its source.
                    StatsListGrouped = new List<Grouping<string, StatsVM>>(sorted);


                    // ItemsSource and layout options are UI properties, so they are set on the
                    // main thread instead of the task's thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ListViewStats.ItemsSource = StatsListGrouped;
                        ListViewStats.VerticalOptions = LayoutOptions.FillAndExpand;
                    });
                }
            });


        }


        /// <summary>
        /// Calendar_DateSelecteds the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DateChangedEventArgs"/> instance containing the event data.</param>
        void Calendar_DateSelected(object sender, DateChangedEventArgs e)
        {

            // New collections are built for each selection. StatsList itself is never changed by
            // filtering, so picking another date always starts from the full load.
            var StatsListC = new ObservableCollection<StatsVM>();
            var StatsListGroupedC = new List<Grouping<string, StatsVM>>();

            Task.Run(() =>
            {
                // Matches on the date part only. Loaded scores already carry midnight, and the
                // picker's Date has no time. The query is deferred, so it runs once in the
                // counting loop and again in the grouping below.
                var selectedDate = from date in StatsList

                                   where date.DatePlay.Date == Calendar.Date

                                   select date;

                // Same sort-then-group as LoadStatsList. Because every match has the same day,
                // this yields at most one group.
                var sorted = from stats in selectedDate
                             orderby stats.DatePlay ascending
                             group stats by stats.DatePlay into MyGrouping
                             select new Grouping<string, StatsVM>(MyGrouping.Key.ToShortDateString(), MyGrouping);

                // Counts the matches to decide whether the picked day has any scores. The discard
                // inside the loop only reads each item.
                int counter = 0;

                foreach (var item in selectedDate)
                {
                    _ = item.GameName;
                    counter = counter + 1;
                }

                // When the picked day has no scores, one placeholder row dated that day is shown
                // so the header still names the chosen day. Picking a day with no games gives a
                // single group headed by that date, containing an empty row.
                if (counter == 0)
                {
                    StatsListC.Add(new StatsVM(new BrainO.Core.StatsM { GameName = "", Score = 0, DatePlay = Calendar.Date }));

                    var Thissorted = from stats in StatsListC
                                     orderby stats.DatePlay ascending
                                     group stats by stats.DatePlay into MyGrouping
                                     select new Grouping<string, StatsVM>(MyGrouping.Key.ToShortDateString(), MyGrouping);




                    StatsListGroupedC = new List<Grouping<string, StatsVM>>(Thissorted);
                }
                else
                {
                    StatsListGroupedC = new List<Grouping<string, StatsVM>>(sorted);
                }



                // Replaces the list's source with the filtered groups on the main thread.
                // StatsListGrouped keeps the unfiltered groups from the last load.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ListViewStats.ItemsSource = StatsListGroupedC;
                    ListViewStats.VerticalOptions = LayoutOptions.FillAndExpand;
                });
            });

        }
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Follows the usual dispose pattern, with Dispose(true) doing the work.
            GC.SuppressFinalize(this);

        }
        protected virtual void Dispose(bool disposing)
        {
            // Only the managed path does anything: it drops references to the listed controls so
            // they can be collected. btnScores and btnScoreHistory are not cleared here. After
            // this the page can no longer be laid out or shown.
            if (disposing)
            {
                MathButton = null;

                ColorsButton = null;

                WhoIsButton = null;

                MemoryButton = null;

                TitleLabel = null;

                DateLabel = null;

                ListViewStats = null;

                Calendar = null;

                lblLastUpdated = null;

                stacklayout = null;

                lblHeightSpace = null;

            }
        }

        /// <summary>
        /// Loads the graphic elements.
        /// </summary>
        public async void Layout()
        {

            this.Title = Localizator.Localize("StatsPageTitle");
            this.BackgroundColor = Color.FromHex("#CFD8DC");

            int buttonsFontSize = 0;
            // Button text scales with screen width: 2.5% on Android and 3.5% elsewhere, rounded to
            // the nearest integer, plus one. At width 360, Android gives 9 + 1 = 10, and other
            // platforms give 12.6, rounded to 13, + 1 = 14. Convert.ToInt32 rounds halves to even,
            // so 10.5 would give 10.
            if (Device.OS == TargetPlatform.Android)
            {
                buttonsFontSize = (Convert.ToInt32((App.ScreenWidth * 2.5) / 100) + 1);
            }
            else
            {
                buttonsFontSize = (Convert.ToInt32((App.ScreenWidth * 3.5) / 100) + 1);
            }

            //
            // Buton definitions
            //
            // Math Button
            #region Math Button
            MathButton.Text = Localizator.Localize("StatsPageMathBtn");
            MathButton.BackgroundColor = Color.FromHex("#607D8B");
            MathButton.TextColor = Color.White;
            MathButton.FontSize = buttonsFontSize;
            // OnPlatform takes values for iOS, Android and Windows Phone, in that order. The null
            // in the last position leaves that platform's default font.
            MathButton.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold",
                    "Arial Rounded MT Bold", null);
            MathButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            MathButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            // Opens the leaderboard without awaiting it and without the button sound that the row
            // tap handlers further down play first.
            MathButton.Clicked += (object sender, EventArgs e) => {
                CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.MathLeaderboardId); // call leaderboard
            };
            #endregion



            // Color Button
            #region Color Button
            ColorsButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            ColorsButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            ColorsButton.Text = Localizator.Localize("StatsPageColorsBtn");
            ColorsButton.BackgroundColor = Color.FromHex("#607D8B");
            ColorsButton.TextColor = Color.White;
            ColorsButton.FontSize = buttonsFontSize;
            ColorsButton.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold",
                    "Arial Rounded MT Bold", null);
            ColorsButton.Clicked += (object sender, EventArgs e) => {
                CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.ColorsLeaderboardId); // call leaderboard
            };
            #endregion

            // Letter Button
            #region Letter Button
            WhoIsButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            WhoIsButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            WhoIsButton.Text = Localizator.Localize("StatsPageWhoIsBtn");
            WhoIsButton.BackgroundColor = Color.FromHex("#607D8B");
            WhoIsButton.TextColor = Color.White;
            WhoIsButton.FontSize = buttonsFontSize;
            WhoIsButton.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold",
                    "Arial Rounded MT Bold", null);
            WhoIsButton.Clicked += (object sender, EventArgs e) => {
                CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.LetterLeaderboardId); // call leaderboard
            };
            #endregion

            // Memory Button
            #region Memory Button
            MemoryButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
            MemoryButton.VerticalOptions = LayoutOptions.CenterAndExpand;
            MemoryButton.Text = Localizator.Localize("StatsPageMemoryBtn");
            MemoryButton.BackgroundColor = Color.FromHex("#607D8B");
            MemoryButton.TextColor = Color.White;
            MemoryButton.FontSize = buttonsFontSize;
            MemoryButton.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold",
                    "Arial Rounded MT Bold", null);
            MemoryButton.Clicked += (object sender, EventArgs e) => {
                CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.MemoryLeaderboardId); // call leaderboard
            };
            #endregion



            //
            // Labels definitions
            //
            // Label: StatsPageTitle
            #region Stats Page Title Label
            TitleLabel.Text = Localizator.Localize("StatsPageTitleLbl") + " " + App.FacebookCurrentUserData.UserName;
            TitleLabel.TextColor = Color.White;
            // Uses the platform's Medium named size, resolved for the BtnImgRender type.
            TitleLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(BtnImgRender));
            TitleLabel.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold",
                    "Arial Rounded MT Bold", null);
            TitleLabel.FontAttributes = FontAttributes.Bold;
            TitleLabel.HorizontalOptions = LayoutOptions.Center;
            #endregion

            // Label: StatsPageLastUpdateLbl
            #region StatsPage Last Update Label
            lblLastUpdated.Text = Localizator.Localize("StatsPageLastUpdateLbl") + " " + DateTime.Now.ToShortDateString();
            lblLastUpdated.TextColor = Color.White;
            lblLastUpdated.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold",
                    "Arial Rounded MT Bold", null);
            // This request is 5% of screen height, but the RelativeLayout constraint below sizes
            // the label to 7% of page height.
            lblLastUpdated.HeightRequest = ((5 * App.ScreenHeight) / 100);
            lblLastUpdated.HorizontalTextAlignment = TextAlignment.Center;
            lblLastUpdated.VerticalTextAlignment = TextAlignment.Center;
            lblLastUpdated.WidthRequest = App.ScreenWidth;
            lblLastUpdated.BackgroundColor = Color.FromHex("#78909C");
            // Four points larger than the button text: 14 becomes 18.
            lblLastUpdated.FontSize = buttonsFontSize + 4;
            #endregion

            // Calendar Label
            #region Calendar Label

            DateLabel.Text = Localizator.Localize("StatsPageDatelbl");
            DateLabel.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold",
                   "Arial Rounded MT Bold", null);
            // Three points larger than the button text: 14 becomes 17.
            DateLabel.FontSize = buttonsFontSize + 3;
            DateLabel.TextColor = Color.Black;
            DateLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            DateLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            DateLabel.HorizontalTextAlignment = TextAlignment.End;
            DateLabel.VerticalTextAlignment = TextAlignment.Center;
            #endregion

            // Calendar
            #region Calendar

            Calendar.VerticalOptions = LayoutOptions.CenterAndExpand;
            Calendar.HorizontalOptions = LayoutOptions.Center;
            Calendar.HeightRequest = ((8 * App.ScreenHeight) / 100);
            // Until a date is picked, the list shows every day's groups from LoadStatsList.
            Calendar.DateSelected += Calendar_DateSelected;
            #endregion

            //-------------------- list of scores bar
            #region Bar Calendar Label Content
            StackLayout horizontalStackLabelContent = new StackLayout();
            // Bar holding the date label and the picker side by side, 8% of screen height, the
            // same fraction its page constraint uses. Children keep the order in which they are
            // added, so the label stays left of the picker.
            horizontalStackLabelContent.HeightRequest = ((8 * App.ScreenHeight) / 100);
            horizontalStackLabelContent.Spacing = 10;
            horizontalStackLabelContent.Padding = new Thickness(10, 0);
            horizontalStackLabelContent.Orientation = StackOrientation.Horizontal;
            horizontalStackLabelContent.Children.Add(DateLabel);
            horizontalStackLabelContent.Children.Add(Calendar);

            #endregion

            //
            // View areas composition
            //

            // Stats View
            #region List Stats
            ListViewStats.SeparatorVisibility = SeparatorVisibility.None;
            ListViewStats.HasUnevenRows = true;
            // Grouping turns each Grouping from the loaders into a section. GroupDisplayBinding
            // uses its Key, the short date string. HeaderStatsCell renders the section headers and
            // StatsCell renders each score row.
            ListViewStats.IsGroupingEnabled = true;
            ListViewStats.GroupDisplayBinding = new Binding("Key");
            // Tapping a row starts the share flow in ListViewStats_ItemTapped.
            ListViewStats.ItemTapped += ListViewStats_ItemTapped;
            ListViewStats.GroupHeaderTemplate = new Xamarin.Forms.DataTemplate(typeof(HeaderStatsCell));
            ListViewStats.ItemTemplate = new Xamarin.Forms.DataTemplate(typeof(StatsCell));

            // This wrapper is placed on the page only in the logged-in layout; the other layout
            // places ListViewStats directly.
            StackLayout stackListStats = new StackLayout();
            stackListStats.Children.Add(ListViewStats);
            #endregion

            // buttons social

            #region Buttons Social
            btnScores.Text = Localizator.Localize("StatsPageScoresbtn");
            btnScores.TextColor = Color.White;
            btnScores.Source = "boton_fb_press_1";
            btnScores.SourcePress = "boton_fb_press_1";
            btnScores.SourceDisabled = "boton_fb_1_disabled";
            btnScores.VerticalOptions = LayoutOptions.EndAndExpand;
            btnScores.HorizontalOptions = LayoutOptions.CenterAndExpand;
            btnScores.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            btnScores.FontSize = buttonsFontSize;

            btnScoreHistory.Text = Localizator.Localize("StatsPageHistoryScoreBtn");
            btnScoreHistory.FontSize = buttonsFontSize;
            btnScoreHistory.TextColor = Color.White;
            btnScoreHistory.Source = "boton_login_press";
            btnScoreHistory.SourcePress = "boton_login_press";
            btnScoreHistory.SourceDisabled = "boton_fb_1_disabled";
            btnScoreHistory.VerticalOptions = LayoutOptions.Center;
            btnScoreHistory.HorizontalOptions = LayoutOptions.CenterAndExpand;
            btnScoreHistory.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);


            // Both buttons are 40% of screen width, starting at 10% and 50%, which leaves 10%
            // margins on each side. At width 400 they span 40–200 and 200–360. Each sits 1% of
            // screen height below the bar's top and is 7% tall, inside a bar 10% of page height.
            RelativeLayout buttonsLayout = new RelativeLayout();
            buttonsLayout.Children.Add(btnScores, xConstraint: Constraint.Constant(10 * App.ScreenWidth / 100), yConstraint: Constraint.Constant(1 * App.ScreenHeight / 100), widthConstraint: Constraint.Constant(40 * App.ScreenWidth / 100), heightConstraint: Constraint.Constant(7 * App.ScreenHeight / 100));
            buttonsLayout.Children.Add(btnScoreHistory, xConstraint: Constraint.Constant(50 * App.ScreenWidth / 100), yConstraint: Constraint.Constant(1 * App.ScreenHeight / 100), widthConstraint: Constraint.Constant(40 * App.ScreenWidth / 100), heightConstraint: Constraint.Constant(7 * App.ScreenHeight / 100));
            buttonsLayout.BackgroundColor = Color.FromHex("#0277BD");
            #endregion

            var pageComposition = new RelativeLayout();
            // Both the x and y expressions reduce to zero (W − W and W − 100·W/100), which pins
            // the label to the top-left corner. It spans the full width and 7% of page height.
            pageComposition.Children.Add(lblLastUpdated, xConstraint: Constraint.RelativeToParent(parent => parent.Width - parent.Width), yConstraint: Constraint.RelativeToParent(parent => parent.Width - (100 * parent.Width) / 100), widthConstraint: Constraint.RelativeToParent(parent => parent.Width), heightConstraint: Constraint.RelativeToParent(parent => (7 * parent.Height) / 100));

            // Only a logged-in game-center session gets the four leaderboard rows. Otherwise the
            // date bar sits directly under the label, and the list takes the space the rows would
            // use.
            if (CrossGameCenterManager.Current.IsGameCenterLoggedIn)
            {

                #region LEADERBOARD BOTTOM LAYOUT

                //
                // Math Leaderboard section creation
                //
                imgMathboard.Aspect = Aspect.AspectFit;
                imgMathboard.Source = ImageSource.FromFile("icon_gray_4");
                // The icon is a square 8% of screen width on each side, next to a button 9% of
                // screen width tall.
                imgMathboard.WidthRequest = imgMathboard.HeightRequest = ((8 * (App.ScreenWidth)) / 100);
                MathButton.HeightRequest = ((9 * (App.ScreenWidth)) / 100);
                stackMathLeaderboard.Orientation = StackOrientation.Horizontal;
                stackMathLeaderboard.Children.Add(imgMathboard);
                stackMathLeaderboard.Children.Add(MathButton);
                stackMathLeaderboard.Spacing = 0;
                // The 70% width request matches the fraction the page constraint gives; that
                // constraint is what sizes the row.
                stackMathLeaderboard.WidthRequest = ((70 * (App.ScreenWidth)) / 100);
                stackMathLeaderboard.HorizontalOptions = LayoutOptions.CenterAndExpand;
                stackMathLeaderboard.VerticalOptions = LayoutOptions.CenterAndExpand;
                MathBoardClickGesture.NumberOfTapsRequired = 1;
                MathBoardClickGesture.Tapped += MathBoardClickGesture_Tapped;
                // The recognizer is attached to the row stack rather than to the button, so it
                // covers the icon as well.
                stackMathLeaderboard.GestureRecognizers.Add(MathBoardClickGesture);

                stackMathLeaderboard.BackgroundColor = Color.FromHex("#607D8B");

                //
                // Colors Leaderboard section creation
                //
                imgColorsboard.Aspect = Aspect.AspectFit;
                imgColorsboard.Source = ImageSource.FromFile("icon_gray_1");
                ColorsButton.HeightRequest = ((9 * (App.ScreenWidth)) / 100);
                imgColorsboard.WidthRequest = imgColorsboard.HeightRequest = ((8 * (App.ScreenWidth)) / 100);
                stackColorsLeaderboard.Orientation = StackOrientation.Horizontal;
                stackColorsLeaderboard.Children.Add(imgColorsboard);
                stackColorsLeaderboard.Children.Add(ColorsButton);
                stackColorsLeaderboard.Spacing = 0;
                stackColorsLeaderboard.WidthRequest = ((70 * (App.ScreenWidth)) / 100);
                stackColorsLeaderboard.HorizontalOptions = LayoutOptions.CenterAndExpand;
                stackColorsLeaderboard.VerticalOptions = LayoutOptions.CenterAndExpand;

                ColorsBoardClickGesture.NumberOfTapsRequired = 1;
                ColorsBoardClickGesture.Tapped += ColorsBoardClickGesture_Tapped;
                stackColorsLeaderboard.GestureRecognizers.Add(ColorsBoardClickGesture);
                stackColorsLeaderboard.BackgroundColor = Color.FromHex("#607D8B");


                //
                // WhoIs Leaderboard section creation
                //
                imgWhoIsboard.Aspect = Aspect.AspectFit;
                imgWhoIsboard.Source = ImageSource.FromFile("icon_gray_2");
                WhoIsButton.HeightRequest = ((9 * (App.ScreenWidth)) / 100);
                imgWhoIsboard.WidthRequest = imgWhoIsboard.HeightRequest = ((8 * (App.ScreenWidth)) / 100);
                stackWhoIsLeaderboard.Orientation = StackOrientation.Horizontal;
                stackWhoIsLeaderboard.Children.Add(imgWhoIsboard);
                stackWhoIsLeaderboard.Children.Add(WhoIsButton);
                stackWhoIsLeaderboard.Spacing = 0;
                stackWhoIsLeaderboard.WidthRequest = ((70 * (App.ScreenWidth)) / 100);
                stackWhoIsLeaderboard.HorizontalOptions = LayoutOptions.CenterAndExpand;
                stackWhoIsLeaderboard.VerticalOptions = LayoutOptions.CenterAndExpand;

                WhoIsBoardClickGesture.NumberOfTapsRequired = 1;
                // The WhoIs row uses the Letter handler and opens the Letter leaderboard, the same
                // id WhoIsButton's click uses.
                WhoIsBoardClickGesture.Tapped += LetterBoardClickGesture_Tapped;
                stackWhoIsLeaderboard.GestureRecognizers.Add(WhoIsBoardClickGesture);
                stackWhoIsLeaderboard.BackgroundColor = Color.FromHex("#607D8B");


                //
                // Memory Leaderboard section creation
                //
                imgMemoryboard.Aspect = Aspect.AspectFit;
                imgMemoryboard.Source = ImageSource.FromFile("icon_gray_3");
                MemoryButton.HeightRequest = ((9 * (App.ScreenWidth)) / 100);
                imgMemoryboard.WidthRequest = imgMemoryboard.HeightRequest = ((8 * (App.ScreenWidth)) / 100);
                stackMemoryLeaderboard.Orientation = StackOrientation.Horizontal;
                stackMemoryLeaderboard.Children.Add(imgMemoryboard);
                stackMemoryLeaderboard.Children.Add(MemoryButton);
                stackMemoryLeaderboard.Spacing = 0;
                stackMemoryLeaderboard.WidthRequest = ((70 * (App.ScreenWidth)) / 100);
                stackMemoryLeaderboard.HorizontalOptions = LayoutOptions.CenterAndExpand;
                stackMemoryLeaderboard.VerticalOptions = LayoutOptions.CenterAndExpand;

                MemoryBoardClickGesture.NumberOfTapsRequired = 1;
                MemoryBoardClickGesture.Tapped += MemoryBoardClickGesture_Tapped;
                stackMemoryLeaderboard.GestureRecognizers.Add(MemoryBoardClickGesture);
                stackMemoryLeaderboard.BackgroundColor = Color.FromHex("#607D8B");

                // Total horizontal margin as a fraction of page width. Each row gets half of it on
                // the left and is 70% wide. At width 400, a row starts at 60 and is 280 wide,
                // centred.
                double paddingPercentage = 0.3;


                #region PAGE COMPOSITION - LEADERBOARD LAYOUT

                // Rows are chained: each row's y is the previous view's bottom plus a gap, 2% of
                // screen height below the label for the first row and 1% between the others. Each
                // row is 9% of page height. Moving or removing a row means re-pointing the next
                // view's RelativeToView.
                pageComposition.Children.Add(stackMathLeaderboard,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width * paddingPercentage / 2),
                    yConstraint: Constraint.RelativeToView(lblLastUpdated, (parent, view) => view.Y + view.Height + ((2 * (App.ScreenHeight)) / 100)),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width - (parent.Width * paddingPercentage)),
                    heightConstraint: Constraint.RelativeToParent(parent => ((9 * (parent.Height)) / 100)));

                pageComposition.Children.Add(stackColorsLeaderboard,
                   xConstraint: Constraint.RelativeToParent(parent => parent.Width * paddingPercentage / 2),
                   yConstraint: Constraint.RelativeToView(stackMathLeaderboard, (parent, view) => view.Y + view.Height + ((1 * (App.ScreenHeight)) / 100)),
                   widthConstraint: Constraint.RelativeToParent(parent => parent.Width - (parent.Width * paddingPercentage)),
                   heightConstraint: Constraint.RelativeToParent(parent => ((9 * (parent.Height)) / 100)));

                pageComposition.Children.Add(stackWhoIsLeaderboard,
                   xConstraint: Constraint.RelativeToParent(parent => parent.Width * paddingPercentage / 2),
                   yConstraint: Constraint.RelativeToView(stackColorsLeaderboard, (parent, view) => view.Y + view.Height + ((1 * (App.ScreenHeight)) / 100)),
                   widthConstraint: Constraint.RelativeToParent(parent => parent.Width - (parent.Width * paddingPercentage)),
                   heightConstraint: Constraint.RelativeToParent(parent => ((9 * (parent.Height)) / 100)));

                // The date bar is chained under the last leaderboard row in the same way, 1% of
                // screen height below it.
                pageComposition.Children.Add(stackMemoryLeaderboard,
                  xConstraint: Constraint.RelativeToParent(parent => parent.Width * paddingPercentage / 2),
                  yConstraint: Constraint.RelativeToView(stackWhoIsLeaderboard, (parent, view) => view.Y + view.Height + ((1 * (App.ScreenHeight)) / 100)),
                  widthConstraint: Constraint.RelativeToParent(parent => parent.Width - (parent.Width * paddingPercentage)),
                  heightConstraint: Constraint.RelativeToParent(parent => ((9 * (parent.Height)) / 100)));

                // This is a bar that shows a title and datepicker, inside the view
                pageComposition.Children.Add(horizontalStackLabelContent,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width - parent.Width),
                    yConstraint: Constraint.RelativeToView(stackMemoryLeaderboard, (parent, view) => view.Y + view.Height + ((1 * (App.ScreenHeight)) / 100)),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => ((8 * (parent.Height)) / 100)));

                // This is the stats items, with the model
                pageComposition.Children.Add(stackListStats,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width - parent.Width),
                    yConstraint: Constraint.RelativeToView(horizontalStackLabelContent, (parent, view) => view.Y + view.Height + ((1 * (App.ScreenHeight)) / 100)),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => ((31.3) * (parent.Height)) / 100));


                //
                // Final page layout
                //
                pageComposition.Children.Add(buttonsLayout,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width - parent.Width),
                    yConstraint: Constraint.RelativeToParent(parent => (parent.Height - (buttonsLayout.Height * 0.9))),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => ((10 * (parent.Height)) / 100)));

                #endregion

                #endregion


            }
            else // NO GAMESCENTER SECTION
            {
                #region NO GAME SCENTER BOTTOM LAYOUT

                // This is a bar that shows a title and datepicker, inside the view
                pageComposition.Children.Add(horizontalStackLabelContent,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width - parent.Width),
                    yConstraint: Constraint.RelativeToView(lblLastUpdated, (parent, view) => view.Y + view.Height + ((2 * (App.ScreenHeight)) / 100)),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => ((8 * (parent.Height)) / 100)));

                // This is the stats items, with the model
                pageComposition.Children.Add(ListViewStats,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width - parent.Width),
                    yConstraint: Constraint.RelativeToView(horizontalStackLabelContent, (parent, view) => view.Y + view.Height + ((2 * (App.ScreenHeight)) / 100)),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => ((70.7) * (parent.Height)) / 100));

                //
                // Final page layout
                //
                pageComposition.Children.Add(buttonsLayout,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width - parent.Width),
                    yConstraint: Constraint.RelativeToView(ListViewStats, (parent, view) => view.Y + view.Height),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: Constraint.RelativeToParent(parent => ((10 * (parent.Height)) / 100)));

                #endregion
            }



            // In the logged-in layout, the list is 31.3% of page height below the date bar. The
            // buttons bar is pinned to the bottom, with its top at page height minus 90% of the
            // bar's current height. Without the service, the list is 70.7% tall and the bar sits
            // directly beneath it.
            this.Content = pageComposition;

        }

        /// <summary>
        /// Called when is appearing.
        /// </summary>
        protected override async void OnAppearing()
        {
            // The bottom bar handlers are attached each time the page appears. OnDisappearing
            // detaches them, so repeated visits never stack extra handlers.
            base.OnAppearing();

            try
            {
                btnScores.Clicked += btnScores_Clicked;
                btnScoreHistory.Clicked += btnScoreHistory_Clicked;
                // Menu music is played or stopped according to App.SilentMusic, at App.Volume. Any
                // exception in this block, including from the sound service, is caught and
                // ignored, so showing the page is not interrupted. The handlers are attached
                // before the sound call, so a sound failure leaves them attached.
                if (!App.SilentMusic)
                {
                    await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", Strings.SongStatus.play.ToString(), App.Volume);
                }
                else
                {
                    await DependencyService.Get<ISoundManager>().PlaySoundMenu("menussound", Strings.SongStatus.stop.ToString(), App.Volume);
                }
            }
            catch (Exception)
            {

            }

        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            // Handlers are detached before Dispose clears the control fields. A page only covered
            // by another one is still on the shown stack and keeps its controls for when it shows
            // again.
            btnScores.Clicked -= btnScores_Clicked;
            btnScoreHistory.Clicked -= btnScoreHistory_Clicked;
            if (!App.Navigation.NavigationStack.Contains(this))
            {
                Dispose();
            }
            // A full collection is forced on every disappearance, whether or not the page was
            // disposed.
            GC.Collect();
        }

        /// <summary>
        /// Handles the Clicked event of the btnScores control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private async void btnScores_Clicked(object sender, EventArgs e)
        {
            // Plays the button sound first when enabled, then navigates through the app's master
            // page to the scores page, passing a menu item with a localized title and an icon.
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }
            (App.MainApp.MainPage as MasterPage).NavigateTo(new FlyOutMenuItem() { Title = Localizator.Localize("StatsPageScoresClickBtn"), TargetType = Strings.PageToShow.ScoresPage, IconSource = "icon_menu_scores" });
        }

        private async void btnScoreHistory_Clicked(object sender, EventArgs e)
        {

            // Plays the button sound when enabled; nothing else happens on this tap.
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }

        }

        /// <summary>
        /// Handles the ItemTapped event of the ListViewStats control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ItemTappedEventArgs"/> instance containing the event data.</param>
        private async void ListViewStats_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Sharing runs only while a network connection is reported; offline, a localized toast
            // is shown instead.
            if (CrossConnectivity.Current.IsConnected)
            {
                var item = (StatsVM)e.Item;
                var score_TAG = "";

                // GameName comes from score.Type.ToString() in LoadStatsList, so these are exact,
                // case-sensitive matches on those names. Each name maps to its own localized
                // points tag.
                if (item.GameName == "Math")
                {
                    score_TAG = Localizator.Localize("PointsMathGame");
                }
                if (item.GameName == "Memory")
                {
                    score_TAG = Localizator.Localize("PointsInMemoryGame");
                }
                if (item.GameName == "Letter")
                {
                    score_TAG = Localizator.Localize("PointsInSoupGame");
                }
                if (item.GameName == "Colors")
                {
                    score_TAG = Localizator.Localize("ColorsViewModelPointsInColorTag");
                }

                // Any other name, including the placeholder row's empty one, has no tag, so the
                // selection highlight is cleared and nothing is shared.
                if (score_TAG.Length < 1)
                {
                    ((ListView)sender).SelectedItem = null;
                    return;
                }

                // The message is the localized lead text, the score, the tag, then a line break
                // and the day. A Math row scoring 120 gives the lead, 120, the Math points tag,
                // and the short date on a new line.
                var scoreMessage = Localizator.Localize("ItemIJustGetShareFB") + " " + item.Score + "  " + score_TAG + " \n " + item.DatePlay.ToShortDateString();

                // The selection is cleared only after the share alert completes, so the highlight
                // stays while it is open.
                await AlertManager.ShowCustomAlertShareMsgFB(Localizator.Localize("ItemScoreShareFB"), scoreMessage);
                ((ListView)sender).SelectedItem = null;
            }
            else
            {
                await AlertManager.ShowToastCustom(Localizator.Localize("MsjAlertTagWifi"));
            }
           
        }

        /// <summary>
        /// Math Leaderboard View Tapped
        /// </summary>
        private async void MathBoardClickGesture_Tapped(object sender, EventArgs e)
        {
            // Each row tap plays the button sound when enabled, then awaits the leaderboard for
            // the same id that its game button opens.
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }
            await CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.MathLeaderboardId);
        }

        /// <summary>
        /// Colors Leaderboard View Tapped
        /// </summary>
        private async void ColorsBoardClickGesture_Tapped(object sender, EventArgs e)
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }
            // Same sequence for the Colors row.
            await CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.ColorsLeaderboardId);

        }

        /// <summary>
        /// WhoIs Leaderboard View Tapped
        /// </summary>
        private async void LetterBoardClickGesture_Tapped(object sender, EventArgs e)
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }
            await CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.LetterLeaderboardId);

        }

        /// <summary>
        /// Memory Leaderboard View Tapped
        /// </summary>
        private async void MemoryBoardClickGesture_Tapped(object sender, EventArgs e)
        {
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>().PlaySoundButtons("startgame");
            }
            // Same sequence for the Memory row; the await means an exception from the leaderboard
            // call surfaces in this handler.
            await CrossGameCenterManager.Current.ShowLeaderboard(GameStrings.MemoryLeaderboardId);
        }
    }
}
