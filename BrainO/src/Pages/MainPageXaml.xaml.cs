using Xamarin.Forms;

namespace BrainO.Pages
{
    /// <summary>
    /// The home page: the five game buttons and the disconnect button of MainPageViewModel.
    /// </summary>
    public partial class MainPageXaml : ContentPage
    {
        private readonly MainPageViewModel viewModel;

        public MainPageXaml()
        {
            InitializeComponent();
            BindingContext = viewModel = new MainPageViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewModel.OnDisappearing();
        }
    }
}
