/*
 * Root master-detail page: FlyOutMenuPage is the master, and the detail is a NavigationPage
 * rebuilt on each navigation. currentPage holds the title of the page last shown and starts at the
 * localized home title, so choosing the entry already on screen only closes the menu. Each new
 * stack's Navigation is stored in App.Navigation, so anything using it afterwards acts on the
 * visible detail.
 */
using BrainO.Constants;
using BrainO.Pages;
using Xamarin.Forms;

namespace BrainO.Pages
{
    public class MasterPage : MasterDetailPage
    {
        string currentPage;
        public MasterPage()
        {
            FlyOutMenuPage flyOutMenuPage = new FlyOutMenuPage();
            // Menu item list view tapped event
            flyOutMenuPage.flyOutMenuListView.ItemSelected += Menu_flyOutMenuListView_ItemSelected;
            Master = flyOutMenuPage;

            // Starts on MainPageXaml, which matches the home title set in currentPage below.
            NavigationPage nav = new NavigationPage(new MainPageXaml())
            {
                BarBackgroundColor = Color.FromHex("3faff7"),
                BarTextColor = Color.White
            };
            App.Navigation = nav.Navigation;
            Detail = nav;

            currentPage = Brain_O.Localization.Localizator.Localize("FlyList_Home");
        }

        /// <summary>
        /// Clearing SelectedItem lets the same entry be picked again; the ItemSelected it fires
        /// again with null is ignored by the null check.
        /// </summary>
        private void Menu_flyOutMenuListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Check if there is a selection
            if (e.SelectedItem != null)
            {
                FlyOutMenuItem menu = e.SelectedItem as FlyOutMenuItem;
                // Deselect the list item
                ((ListView)sender).SelectedItem = null;
                // Attempt to move to the page
                NavigateTo(menu);
            }
        }

        /// <summary>
        /// Pages are matched by title, so an item whose title equals currentPage only closes the
        /// menu, even if its TargetType differs.
        /// </summary>
        public void NavigateTo(FlyOutMenuItem menu)
        {
            // No menu item selected return
            if (menu.Title == "")
                return;

            if (currentPage != menu.Title)
            {
                currentPage = menu.Title;
                // A new page instance each time; the previous detail stack and its history are
                // replaced.
                NavigationPage nav = new NavigationPage(CreatePage(menu.TargetType))
                {
                    BarBackgroundColor = Color.FromHex("3faff7"),
                    BarTextColor = Color.White
                };
                App.Navigation = nav.Navigation;
                Detail = nav;
            }

            // Closes the flyout whether or not the page changed.
            IsPresented = false;
        }

        public void NavigateAlertTo(FlyOutMenuItem menu)
        {
            // No menu item selected return
            if (menu.Title == "")
                return;

            // Acts only for the localized ProfilePageHomeItem title and rebuilds even if it is
            // current.
            if (menu.Title == Brain_O.Localization.Localizator.Localize("ProfilePageHomeItem"))
            {
                currentPage = menu.Title;
                NavigationPage nav = new NavigationPage(CreatePage(menu.TargetType))
                {
                    BarBackgroundColor = Color.FromHex("3faff7"),
                    BarTextColor = Color.White
                };
                App.Navigation = nav.Navigation;
                Detail = nav;
            }

            IsPresented = false;
        }

        /// <summary>
        /// Maps each enum value to a new page; a value with no case returns null.
        /// </summary>
        Page CreatePage(Strings.PageToShow page)
        {
            Page pageToShow = null;
            switch (page)
            {
                case Strings.PageToShow.ConfigurationsPage:
                    pageToShow = new ConfigurationsPage();
                    break;
                case Strings.PageToShow.ColorsGamePage:
                    pageToShow = new ColorsGamePage();
                    break;
                case Strings.PageToShow.ImagesGamePage:
                    pageToShow = new ImagesGamePage();
                    break;
                case Strings.PageToShow.MainPage:
                    pageToShow = new MainPageXaml();
                    break;
                case Strings.PageToShow.MathGamePage:
                    pageToShow = new MathGamePage();
                    break;
                case Strings.PageToShow.MemoryGamePage:
                    pageToShow = new MemoryGamePage();
                    break;
                case Strings.PageToShow.ProfilePage:
                    pageToShow = new ProfilePage();
                    break;
                case Strings.PageToShow.ScoresPage:
                    pageToShow = new ScoresPageXaml();
                    break;
                case Strings.PageToShow.StatsPage:
                    pageToShow = new StatsPage();
                    break;
            }
            return pageToShow;
        }

    }
}
