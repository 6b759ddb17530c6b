/*
 * Builds the slide-out menu page: a header with the stored user's photo and name, a localized
 * options label and a fixed list of four entries (home, scores, score history, settings).
 * MasterPage subscribes to the list's ItemSelected and does the navigation, while a tap on the
 * header goes straight to the profile page through MasterPage.NavigateTo. The user is read through
 * IUserModelManager once in the constructor and again on each UpdateUserInfo call, which refreshes
 * only the photo and the name.
 */
using BrainO.Constants;
using BrainO.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BrainO.Pages
{
    public class FlyOutMenuPage : ContentPage
    {
        public Label lblOptions;
        public Image profileImage { get; set; }
        public Label lblUserName { get; set; } = new Label();
        /// <summary>
        /// Last user read, replaced by UpdateUserInfo.
        /// </summary>
        UserModel user;
        StackLayout HeaderView;
        /// <summary>
        /// Three dividers, each 1 unit high: above the header, below the header and below the
        /// options label.
        /// </summary>
        public ContentView[] separator = new ContentView[3];

        /// <summary>
        /// Public so that MasterPage can hook ItemSelected.
        /// </summary>
        public FlyOutListView flyOutMenuListView { get; set; }

        public List<FlyOutMenuItem> flyOutMenuList { get; set; }

        public StackLayout stackContainer { get; set; }



        /// <summary>
        /// Needs IUserModelManager registered and App.ScreenHeight set; if the lookup returns no
        /// user, reading user.ImageUrl throws NullReferenceException.
        /// </summary>
        public FlyOutMenuPage()
        {
            // Get user from db
            user = DependencyService.Get<IUserModelManager>().getUser(Strings.UserId);

            Title = Brain_O.Localization.Localizator.Localize("FlyOut_Menu");
            Icon = (FileImageSource)"button_flyout";

            BackgroundColor = Color.FromHex("#B058A5");

            profileImage = new Image();

            // No user image? Set loading icon
            if (String.IsNullOrEmpty(user.ImageUrl))
            {
                // Placeholder while there is no photo URL. UpdateUserInfo swaps in the photo once
                // a URL appears and puts the placeholder back when it is gone.
                profileImage.Source = ImageSource.FromFile("icon_loading");
                profileImage.Aspect = Aspect.AspectFit;
            }
            // Load user image from Url
            else
            {
                // The photo is cached for five days; new Uri throws UriFormatException if the
                // stored URL is not absolute.
                profileImage.Source = new UriImageSource()
                {
                    Uri = new Uri(user.ImageUrl),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(5, 0, 0, 0)
                };
            }
            // Square photo at 10% of the screen height in dp; a 640 dp screen gives 64 units per
            // side.
            profileImage.HeightRequest = profileImage.WidthRequest = 10 * App.ScreenHeight / 100;

            lblUserName.Text = user.UserName;
            lblUserName.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            // Arial Rounded MT Bold on iOS and Android, the platform default font elsewhere.
            lblUserName.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            lblUserName.HeightRequest = 30;
            lblUserName.TextColor = Color.FromHex("#EBD5E9");
            lblUserName.HorizontalOptions = LayoutOptions.CenterAndExpand;
            lblUserName.VerticalOptions = LayoutOptions.CenterAndExpand;
            lblUserName.HorizontalTextAlignment = TextAlignment.Start;
            lblUserName.VerticalTextAlignment = TextAlignment.Center;

            lblOptions = new Label();
            lblOptions.Text = Brain_O.Localization.Localizator.Localize("FlyOut_Options");
            lblOptions.TextColor = Color.FromHex("#EBD5E9");
            lblOptions.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            lblOptions.FontFamily = Device.OnPlatform<string>("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            // The cast truncates before the integer division: with ScreenHeight 639.83, 5 × 639.83
            // = 3199.15, which becomes 3199, and 3199 / 100 = 31.
            lblOptions.HeightRequest = (int)(5 * App.ScreenHeight) / 100;
            lblOptions.VerticalTextAlignment = TextAlignment.Center;
            lblOptions.HorizontalTextAlignment = TextAlignment.Center;
            lblOptions.HorizontalOptions = LayoutOptions.StartAndExpand;

            // i runs from 0 to 2, filling all three separators.
            for (int i = 0; i <= 2; i++)
            {
                separator[i] = new ContentView();
                separator[i].HeightRequest = 1;
                separator[i].BackgroundColor = Color.FromHex("#8d4684");
            }

            // The order here is the display order; MasterPage.CreatePage turns each TargetType
            // into a page.
            flyOutMenuList = new List<FlyOutMenuItem>();
            flyOutMenuList.Add(new FlyOutMenuItem()
            {
                Title = Brain_O.Localization.Localizator.Localize("FlyList_Home"),
                TargetType = Strings.PageToShow.MainPage,
                IconSource = "icon_menu_home"
            });
            flyOutMenuList.Add(new FlyOutMenuItem()
            {
                Title = Brain_O.Localization.Localizator.Localize("FlyList_Scores"),
                TargetType = Strings.PageToShow.ScoresPage,
                IconSource = "icon_menu_scores"
            });
            flyOutMenuList.Add(new FlyOutMenuItem()
            {
                Title = Brain_O.Localization.Localizator.Localize("FlyList_Score_History"),
                TargetType = Strings.PageToShow.StatsPage,
                IconSource = "icon_menu_history_score"
            });
            flyOutMenuList.Add(new FlyOutMenuItem()
            {
                Title = Brain_O.Localization.Localizator.Localize("FlyList_Settings"),
                TargetType = Strings.PageToShow.ConfigurationsPage,
                IconSource = "icon_menu_configuration"
            });

            flyOutMenuListView = new FlyOutListView();
            flyOutMenuListView.ItemTemplate = new DataTemplate(typeof(FlyOutMenuCell));
            // Same truncating math: with ScreenHeight 639.83 the height is 24953 / 100 = 249 and
            // the row height is 6398 / 100 = 63.
            flyOutMenuListView.HeightRequest = (int)(39 * App.ScreenHeight) / 100;
            flyOutMenuListView.RowHeight = (int)(10 * App.ScreenHeight) / 100;
            flyOutMenuListView.VerticalOptions = LayoutOptions.FillAndExpand;
            flyOutMenuListView.ItemsSource = flyOutMenuList;
            flyOutMenuListView.HasUnevenRows = true;
            flyOutMenuListView.ScrollEnabled = false;
            flyOutMenuListView.AllowSelection = true;
            flyOutMenuListView.SeparatorColor = Color.FromHex("#8d4684");

            // ADD GESTURE RECOGNIZERS
            var ProfileClickGesture = new TapGestureRecognizer();
            ProfileClickGesture.NumberOfTapsRequired = 1;
            // A single tap anywhere on the header, photo or name, opens the profile.
            ProfileClickGesture.Tapped += ProfileClickGesture_Tapped;

            HeaderView = new StackLayout
            {
                Padding = new Thickness(10, 0, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    profileImage,
                    lblUserName
            },
                GestureRecognizers = {
                    ProfileClickGesture
            }
            };

            // From top to bottom: separator, header, separator, options label with 10 units of
            // side padding, separator, then the menu list below 20 units of top padding.
            stackContainer = new StackLayout
            {
                BackgroundColor = Color.FromHex("#B058A5"),
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 20, 0, 0),
                Children = {
                    separator[0],
                    HeaderView,
                    separator[1],
                    new ContentView {
                        Padding = new Thickness(10, 0),
                        Content=lblOptions
                    },
                    separator[2],
                    new StackLayout
                    {
                            Children = { flyOutMenuListView }
                    }
                }
            };

            Content = stackContainer;
        }

        /// <summary>
        /// The cast uses as, so a main page that is not a MasterPage throws NullReferenceException.
        /// The item is built here with the localized profile title, and NavigateTo skips rebuilding
        /// only when that title is already the current page.
        /// </summary>
        void ProfileClickGesture_Tapped(object sender, EventArgs e)
        {
            (App.MainApp.MainPage as MasterPage).NavigateTo(new FlyOutMenuItem() { Title = Brain_O.Localization.Localizator.Localize("FlyHeader_Profile"), TargetType = Strings.PageToShow.ProfilePage, IconSource = "icon_menu_home" });
        }

        /// <summary>
        /// Re-reads the user and refreshes the header. An empty URL shows the placeholder.
        /// </summary>
        public void UpdateUserInfo()
        {
            // Get user from db
            user = DependencyService.Get<IUserModelManager>().getUser(Strings.UserId);

            // Load user photo from Url
            if (!String.IsNullOrEmpty(user.ImageUrl))
            {
                // Same five-day cached source as the constructor uses.
                profileImage.Source = new UriImageSource()
                {
                    Uri = new Uri(user.ImageUrl),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(5, 0, 0, 0)
                };
            }
            else
            {
                profileImage.Source = ImageSource.FromFile("icon_loading");
            }

            lblUserName.Text = user.UserName;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Forces a full garbage collection on the UI thread each time the menu disappears.
            GC.Collect();
        }

    }
}
