/*
 * Runs a colour-sequence game screen with ten paint buttons, a level header, a score bar, a row of
 * per-step markers and a start button, bound to a ColorsGameViewModel that holds the game state.
 * The constructor only creates the view model and waits for the first SizeChanged. That handler
 * builds every control through Layout, binds them to view-model properties by name and then
 * unhooks itself, so the build happens once. OnAppearing wires the button clicks and the view
 * model's three marker events and calls InitializeGame, and OnDisappearing undoes each of those
 * subscriptions. A button press sends its colour index, 0 to 9, to the view model, which drives
 * the marker row through events that add, replace or clear shared marker objects in its
 * stackValidation collection.
 */
using System;
using Xamarin.Forms;
using BrainO.ViewModels;
using BrainO.Extentions;
using Brain_O.Localization;
using BrainO.Pages;

namespace BrainO.Pages
{
    /// <summary>
    /// Controls are created by Layout rather than the constructor, so the public control properties
    /// stay null until the first SizeChanged or OnAppearing has run.
    /// </summary>
    public class ColorsGamePage : ContentPage
    {
        public Image BrainoIcon { get; private set; }
        public Image SpeakGlobeImage { get; private set; }

        /// <summary>
        /// Ten colour buttons, each sending a fixed index to the view model: 0 for red through 9
        /// for black. The indices follow the grid's reading order, top row left to right and then
        /// the bottom row.
        /// </summary>
        public BtnImgRender ColorRedButton { get; private set; }
        public BtnImgRender ColorYellowButton { get; private set; }
        public BtnImgRender ColorBlueButton { get; private set; }
        public BtnImgRender ColorGreenButton { get; private set; }
        public BtnImgRender ColorGrayButton { get; private set; }
        public BtnImgRender ColorPinkButton { get; private set; }
        public BtnImgRender ColorOrangeButton { get; private set; }
        public BtnImgRender ColorBrownButton { get; private set; }
        public BtnImgRender ColorPurpleButton { get; private set; }
        public BtnImgRender ColorBlackButton { get; private set; }

        public CustomLabel LevelLabel { get; private set; }
        /// <summary>
        /// Created hidden in Layout; only its Command and IsEnabled are bound to the view model.
        /// </summary>
        public BtnImgRender StartButton { get; private set; }
        public Image BackgroundImage { get; private set; }
        public Image CanvasColors { get; private set; }

        //layouts
        private RelativeLayout main { get; set; }

        /// <summary>
        /// The three markers are single shared instances, and the marker collection holds
        /// references to them. One object can fill many slots at once, so setting its ImageSource
        /// in OnAppearing or OnDisappearing applies to every slot that holds it.
        /// </summary>
        LargeImageViewTemplate approve;
        LargeImageViewTemplate incorrect;
        LargeImageViewTemplate circleicon;
        /// <summary>
        /// Horizontal row showing the view model's stackValidation; its ItemsSource is bound in the
        /// SizeChanged handler, not here.
        /// </summary>
        CustomScrollView<LargeImageViewTemplate> listValidation; 

        /// <summary>
        /// Builds the whole control tree and assigns it to Content. It must run before any binding
        /// or Clicked wiring, because those read the controls it creates. Calling it again replaces
        /// the controls and the page content with new ones.
        /// </summary>
        public async void Layout(ColorsGameViewModel viewModel)
        {
            // The platform helper is asked for a size keyed by this page's name. Only PointsLabel
            // and, at fontsize + 5, StartButton use the result; the level and sequence labels stay
            // fixed at 25.
            int fontsize = await DependencyService.Get<IHelperPlataform>(DependencyFetchTarget.GlobalInstance).GetFontSize("ColorsGamePage");

            // Header strip holding the icon and the level label, placed at the top of main and
            // stretched to its full width.
            var LevelAndIconLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(20, 5, 20, 5),
                BackgroundColor = Color.FromHex("D1DAE0"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Progress bar and points text side by side, placed at the very top of CanvasStack.
            var ProgressLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 30
            };

            PointsProgress = new CustomProgressBar()
            { 
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            }; 

            // Shows 0 Pts. until the ScoreDisplayText binding replaces the text.
            PointsLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "0 Pts.",
                TextColor = Color.FromHex("5A5D60"),
                FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null),
                FontSize = fontsize,
                FontAttributes = FontAttributes.Bold,
            };

            ProgressLayout.Children.Add(PointsProgress);
            ProgressLayout.Children.Add(PointsLabel);

            BrainoIcon = new Image()
            {
                Source = ImageSource.FromFile("icon_chat"),
                WidthRequest = 40,
                HeightRequest = 40
            };

            // Frame image for the play area; CanvasStack sizes it from the screen height rather
            // than from its own content.
            CanvasColors = new LargeImage()
            {
                Aspect = Aspect.Fill,
                ImageSource = "frame_colors", 
            };

            LevelLabel = new CustomLabel()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                XAlign = TextAlignment.Center,
                YAlign = TextAlignment.Center,
                FontSize = 25,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("575756"),
                FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null),
                BackGroundColor = Color.White,
                CornerRadius = 30

            };

            // The marker images are assigned in OnAppearing and cleared in OnDisappearing, not
            // here.
            approve = new LargeImageViewTemplate();
            incorrect = new LargeImageViewTemplate();
            circleicon = new LargeImageViewTemplate();

            // Its BindingContext is set to the view model directly, while the other controls
            // inherit theirs from the page. Its size is screen-based: full screen width, and 5% of
            // the screen height, which is 35 units on a 700-high screen.
            listValidation = new CustomScrollView<LargeImageViewTemplate>
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(typeof(LargeImageView)),
                BindingContext = viewModel,
                WidthRequest = (100 * App.ScreenWidth) / 100,
                HeightRequest = (5 * App.ScreenHeight) / 100,
            };

            // Every colour button shares this size of 14% of screen width by 12% of screen height;
            // a 400 by 700 screen gives 56 by 84 units.
            double ImgRenderwidth =  (14 * App.ScreenWidth) / 100;
            double ImgRenderheight = (12 * App.ScreenHeight) / 100;

            // Colour buttons use the same image for pressed and disabled, so a button that the
            // view model disables shows its pressed image.
            ColorRedButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_1", 
                SourcePress = "paint_1_press",
                SourceDisabled = "paint_1_press"
            };

            ColorYellowButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_2",
                SourceDisabled = "paint_2_press",
                SourcePress = "paint_2_press"
            };

            ColorBlueButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_4",
                SourceDisabled = "paint_4_press",
                SourcePress = "paint_4_press"
            };

            ColorGreenButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "panint_3",
                SourceDisabled = "paint_press_3",
                SourcePress = "paint_press_3"
            };

            ColorGrayButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_5",
                SourceDisabled = "paint_5_press",
                SourcePress = "paint_5_press"
            };

            ColorPinkButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_10",
                SourceDisabled = "paint_press_10",
                SourcePress = "paint_press_10"
            };

            ColorOrangeButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_7",
                SourceDisabled = "paint_7_press",
                SourcePress = "paint_7_press"
            };

            ColorBrownButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_8",
                SourceDisabled = "paint_8_press",
                SourcePress = "paint_8_press"
            };

            ColorPurpleButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_6",
                SourceDisabled = "paint_6_press",
                SourcePress = "paint_6_press"
            };

            ColorBlackButton = new BtnImgRender()
            {
                WidthRequest = ImgRenderwidth,
                HeightRequest = ImgRenderheight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Source = "paint_9",
                SourceDisabled = "paint_9_press",
                SourcePress = "paint_9_press"
            };

            // Unlike the colour buttons, the start button has a separate disabled image and a
            // localized caption drawn over its image.
            StartButton = new BtnImgRender()
            {
                Text = Localizator.Localize("StartGameButton"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Source = "boton_start",
                SourcePress = "boton_start_press",
                SourceDisabled = "boton_toast",
                TextColor = Color.White,
                FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null),
                FontSize = fontsize + 5,
            };

            // A width of 80% of the screen, placed at x = 10% of the parent width, centres it when
            // the parent spans the screen.
            StartButton.HeightRequest = (8 * App.ScreenHeight) / 100;
            StartButton.WidthRequest = (80 * App.ScreenWidth) / 100;

            // Two rows of five buttons. Each X chains from the button to its left as that button's
            // X plus the button width plus 3% of the grid width. With a 400-wide grid and 56-wide
            // buttons, the left edges fall at 20, 88, 156, 224 and 292, and the last one ends at
            // 348.
            var ColorsGrid = new RelativeLayout();

            ColorsGrid.Children.Add(ColorRedButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.05;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // The top row sits at 8% of the grid height, computed as height minus 92%.
                    return parent.Height - (parent.Height * 0.92);
                })
            );

            double spacingpercentage = 0.03;

            ColorsGrid.Children.Add(ColorYellowButton,
                Constraint.RelativeToParent((parent) =>
                {
                    // Reads ColorRedButton.X as it is currently laid out. Every constraint in the
                    // grid refers only to buttons added before it.
                    return (ColorRedButton.X + ImgRenderwidth) + (parent.Width * spacingpercentage);
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // Lowered by a third of the button height, 28 units for an 84-high button.
                    // Green copies this Y, so the top row zigzags between the red Y and this one.
                    return ColorRedButton.Y + ((ImgRenderheight/3));
                })
            );

            ColorsGrid.Children.Add(ColorBlueButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return (ColorYellowButton.X + ImgRenderwidth) + (parent.Width * spacingpercentage);
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return (ColorRedButton.Y);
                })
            );

            ColorsGrid.Children.Add(ColorGreenButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return (ColorBlueButton.X + ImgRenderwidth) + (parent.Width * spacingpercentage);
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return (ColorYellowButton.Y);
                })
            );

            ColorsGrid.Children.Add(ColorGrayButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return (ColorGreenButton.X + ImgRenderwidth) + (parent.Width * spacingpercentage);
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorRedButton.Y;
                })
            );

            ColorsGrid.Children.Add(ColorPinkButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorRedButton.X;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // The bottom row starts halfway down the grid, and its columns copy the X of
                    // the top-row button above them.
                    return parent.Height - (parent.Height * 0.5);
                })
            );

            ColorsGrid.Children.Add(ColorOrangeButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorYellowButton.X;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // Orange and purple are lowered the same way as yellow and green, repeating
                    // the zigzag in the second row.
                    return (ColorPinkButton.Y + (ImgRenderheight / 3));
                })
            );

            ColorsGrid.Children.Add(ColorBrownButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorBlueButton.X;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorPinkButton.Y;
                })
            );

            ColorsGrid.Children.Add(ColorPurpleButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorGreenButton.X;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorOrangeButton.Y;
                })
            );

            ColorsGrid.Children.Add(ColorBlackButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorGrayButton.X;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return ColorPinkButton.Y;
                })
            );


            LevelAndIconLayout.Children.Add(BrainoIcon);
            LevelAndIconLayout.Children.Add(LevelLabel);

            // SequenceLabel already exists from its field initializer, so Layout only styles it
            // here. It starts at Opacity 0 and stays invisible until the ColorDisplayOpacity
            // binding changes it.
            SequenceLabel.HeightRequest = (8 * App.ScreenHeight) / 100;
            SequenceLabel.WidthRequest = (52 * App.ScreenWidth) / 100;
            SequenceLabel.HorizontalOptions = LayoutOptions.Center;
            SequenceLabel.VerticalTextAlignment = TextAlignment.Center;
            SequenceLabel.HorizontalTextAlignment = TextAlignment.Center;
            SequenceLabel.TextColor = Color.FromHex("52B7F5");
            // A second await on the platform helper, so Layout does not finish until both the font
            // size and the corner radius have returned.
            SequenceLabel.CornerRadius = await DependencyService.Get<IHelperPlataform>(DependencyFetchTarget.GlobalInstance).GetCornerRadius();
            SequenceLabel.BackgroundBorderColor = Color.White;
            SequenceLabel.BorderColor = Color.FromHex("#D7DBDE");
            SequenceLabel.FontFamily = Device.OnPlatform("Arial Rounded MT Bold", "Arial Rounded MT Bold", null);
            SequenceLabel.FontAttributes = FontAttributes.Bold;
            SequenceLabel.BorderColor = Color.FromHex("DBDEE0");
            SequenceLabel.FontSize = 25;
            SequenceLabel.Opacity = 0;
            SequenceLabel.HorizontalOptions = LayoutOptions.CenterAndExpand;

            // Holds the play area: progress row, sequence label, frame, marker row and colour
            // grid. main places it below the header.
            var CanvasStack = new RelativeLayout();

            CanvasStack.Children.Add(ProgressLayout,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.075;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return 0;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // A width of 85% with a 7.5% left offset leaves equal 7.5% margins on both
                    // sides.
                    return parent.Width - (0.15 * parent.Width);
                })
            );

            CanvasStack.Children.Add(SequenceLabel,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width / 4;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Height * 0.05;
                })
            );

            CanvasStack.Children.Add(CanvasColors,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.025;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // The frame starts 15% down CanvasStack, below the progress row and the
                    // sequence label at 5%.
                    return parent.Height * 0.15;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width - (0.1 * parent.Width);
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // Uses the screen height, not the parent. Above 600 the frame takes 71% of the
                    // screen height, and otherwise 65%. A 640-high screen gives 454.4, while 600
                    // gives 390 because 600 is not above 600.
                    var percentage = App.ScreenHeight > 600 ? 0.29 : 0.35;
                    return App.ScreenHeight - (percentage * App.ScreenHeight);
                })
            );

            CanvasStack.Children.Add(listValidation,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.05;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // Follows CanvasColors.Y, so the marker row stays 0.1% of the parent height
                    // above the frame's top edge wherever the frame moves.
                    return (CanvasColors.Y - 0.001 * parent.Height);
                })
            );

            CanvasStack.Children.Add(ColorsGrid,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width * 0.05;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // The grid starts 20% down, inside the frame, which begins at 15%.
                    return parent.Height * 0.20;
                })
            );

            main = new RelativeLayout();
            main.BackgroundColor = Color.FromHex("ECF0F2");
            main.Children.Add(LevelAndIconLayout,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.X;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Y;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.Width;
                })
            );

            main.Children.Add(CanvasStack,
                Constraint.RelativeToParent((parent) =>
                {
                    return parent.X;
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // CanvasStack's Y reads LevelAndIconLayout.Height, so it is right only once
                    // the header has been measured; 1% of the parent height is added as a gap.
                    return LevelAndIconLayout.Height + (0.01 * parent.Height);
                })
            );

            main.Children.Add(StartButton,
                Constraint.RelativeToParent((parent) =>
                {
                    return (parent.Width * 0.10);
                }),
                Constraint.RelativeToParent((parent) =>
                {
                    // Bottom-aligned: its top is the parent height minus its own height minus a 1%
                    // gap. On a 700-high parent with a 56-high button this is 700 - (56 + 7) =
                    // 637.
                    return parent.Height - (StartButton.Height + (parent.Height * 0.01));
                })
            );

            // Hidden right after placement; the StartGameEnabled binding changes only whether it
            // is enabled, not whether it is shown.
            StartButton.IsVisible = false;

            Content = main;

            this.AddCloseGameBarButton(); 

        }

        /// <summary>
        /// Reads the current BindingContext on every call and returns null if that is not a
        /// ColorsGameViewModel. Every handler below therefore depends on BindingContext staying the
        /// view model set in the constructor.
        /// </summary>
        ColorsGameViewModel ViewModel
        {
            get
            {
                return BindingContext as ColorsGameViewModel;
            }
        }

        /// <summary>
        /// Initialized with the page rather than in Layout, so it exists before Layout styles it
        /// and places it.
        /// </summary>
        private RoundLabel SequenceLabel { get; set; } = new RoundLabel(); 
        private Label GameTitleLabel { get; set; } = new Label();

        /// <summary>
        /// Builds no controls. It creates the view model, passing the page itself, makes it the
        /// BindingContext, and leaves control creation to the first size change.
        /// </summary>
        public ColorsGamePage()
        {
            BackgroundColor = Color.White;

            Title = Localizator.Localize("PageColorsTitle");

            ColorsGameVM = new ColorsGameViewModel(this);
            BindingContext = ColorsGameVM;
            this.SizeChanged += ColorsGamePage_SizeChanged;
        }

        /// <summary>
        /// Runs Layout and then binds controls to view-model properties by name. A name that does
        /// not match a property is not caught at compile time. Removing the handler at the end
        /// means later size changes keep the existing controls and bindings.
        /// </summary>
        private void ColorsGamePage_SizeChanged(object sender, EventArgs eventArgs)
        {
            Layout(ColorsGameVM);

            StartButton.SetBinding(Button.CommandProperty, "StartGameCommand");
            SequenceLabel.SetBinding(Label.TextProperty, "ColorDisplayText");
            SequenceLabel.SetBinding(Label.IsVisibleProperty, "ColorDisplayVisible");
            SequenceLabel.SetBinding(Label.OpacityProperty, "ColorDisplayOpacity");
            LevelLabel.SetBinding(Label.TextProperty, "LevelDisplayText");
            PointsLabel.SetBinding(Label.TextProperty, "ScoreDisplayText");
            StartButton.SetBinding(Button.IsEnabledProperty, "StartGameEnabled");
            PointsProgress.SetBinding(ProgressBar.ProgressProperty, "Progress");

            ColorRedButton.SetBinding(VisualElement.IsEnabledProperty, "ColorRedButtonEnabled");
            ColorYellowButton.SetBinding(VisualElement.IsEnabledProperty, "ColorYellowButtonEnabled");
            ColorBlueButton.SetBinding(VisualElement.IsEnabledProperty, "ColorBlueButtonEnabled");
            ColorGreenButton.SetBinding(VisualElement.IsEnabledProperty, "ColorGreenButtonEnabled");
            ColorGrayButton.SetBinding(VisualElement.IsEnabledProperty, "ColorGrayButtonEnabled");
            ColorPinkButton.SetBinding(VisualElement.IsEnabledProperty, "ColorPinkButtonEnabled");
            ColorOrangeButton.SetBinding(VisualElement.IsEnabledProperty, "ColorOrangeButtonEnabled");
            ColorBrownButton.SetBinding(VisualElement.IsEnabledProperty, "ColorBrownButtonEnabled");
            ColorPurpleButton.SetBinding(VisualElement.IsEnabledProperty, "ColorPurpleButtonEnabled");
            ColorBlackButton.SetBinding(VisualElement.IsEnabledProperty, "ColorBlackButtonEnabled");
            // One-way binding: the scroll row follows stackValidation, which the marker event
            // handlers below add to, change and clear.
            listValidation.SetBinding(CustomScrollView<LargeImageViewTemplate>.ItemsSourceProperty, "stackValidation", BindingMode.OneWay);

            this.SizeChanged -= ColorsGamePage_SizeChanged;
        }

        /// <summary>
        /// Every subscription made here has a matching removal in OnDisappearing, so repeated
        /// appear and disappear cycles leave exactly one handler per event.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasNavigationBar(this, true);

            // The view model raises these to clear, fill and update the marker row.
            ViewModel.RemoveImagesFromCollectionEvent += OnRemoveImageFromCollection;
            ViewModel.LoadLevelEvent += OnLevelLoad;
            ViewModel.ChangeImageOnCollectionEvent += OnChangeImageFromCollection;
            // OnAppearing uses the colour buttons created by Layout; if the page appears before
            // its first SizeChanged, the controls are built here first.
            if (ColorRedButton == null)
            {
                ColorsGamePage_SizeChanged(this, EventArgs.Empty);
            }
            ColorRedButton.Clicked += ColorRedButton_Clicked;
            ColorYellowButton.Clicked += ColorYellowButton_Clicked;
            ColorBlueButton.Clicked += ColorBlueButton_Clicked;
            ColorGreenButton.Clicked += ColorGreenButton_Clicked;
            ColorGrayButton.Clicked += ColorGrayButton_Clicked;
            ColorPinkButton.Clicked += ColorPinkButton_Clicked;
            ColorOrangeButton.Clicked += ColorOrangeButton_Clicked;
            ColorBrownButton.Clicked += ColorBrownButton_Clicked;
            ColorPurpleButton.Clicked += ColorPurpleButton_Clicked;
            ColorBlackButton.Clicked += ColorBlackButton_Clicked;

            // The marker images are set on every appearance because OnDisappearing sets them to
            // null.
            approve.ImageSource = "loading_brain_o_1";
            incorrect.ImageSource = "memory_roja";
            circleicon.ImageSource = "icon_profile";

            NavigationPage.SetHasBackButton(this, false);

            // The first appearance starts the game; one in progress goes on when the page comes
            // back from another page.
            ViewModel.InitializeGame();
        }
        /// <summary>
        /// Undoes the event and click wiring and blanks the markers. The controls themselves are
        /// kept, so the next OnAppearing reuses them without rebuilding.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ViewModel.RemoveImagesFromCollectionEvent -= OnRemoveImageFromCollection;
            ViewModel.LoadLevelEvent -= OnLevelLoad;
            ViewModel.ChangeImageOnCollectionEvent -= OnChangeImageFromCollection;
            ColorRedButton.Clicked -= ColorRedButton_Clicked;
            ColorYellowButton.Clicked -= ColorYellowButton_Clicked;
            ColorBlueButton.Clicked -= ColorBlueButton_Clicked;
            ColorGreenButton.Clicked -= ColorGreenButton_Clicked;
            ColorGrayButton.Clicked -= ColorGrayButton_Clicked;
            ColorPinkButton.Clicked -= ColorPinkButton_Clicked;
            ColorOrangeButton.Clicked -= ColorOrangeButton_Clicked;
            ColorBrownButton.Clicked -= ColorBrownButton_Clicked;
            ColorPurpleButton.Clicked -= ColorPurpleButton_Clicked;
            ColorBlackButton.Clicked -= ColorBlackButton_Clicked;

            // Each marker object is shared, so clearing one blanks every slot that holds it.
            approve.ImageSource = null;
            incorrect.ImageSource = null;
            circleicon.ImageSource = null;

        }

        private CustomProgressBar PointsProgress;
        private Label PointsLabel;

        /// <summary>
        /// The same object as BindingContext after the constructor runs. The SizeChanged handler
        /// passes this field to Layout, while the handlers read ViewModel instead.
        /// </summary>
        private ColorsGameViewModel ColorsGameVM;

        /// <summary>
        /// Sends index 0 before awaiting the sound, so the game input never waits on playback. The
        /// sound plays only while App.SoundButtons is on.
        /// </summary>
        private async void ColorRedButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(0);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 1, second in the top row.
        /// </summary>
        private async void ColorYellowButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(1);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 2, middle of the top row.
        /// </summary>
        private async void ColorBlueButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(2);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 3, fourth in the top row.
        /// </summary>
        private async void ColorGreenButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(3);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 4, last in the top row.
        /// </summary>
        private async void ColorGrayButton_Clicked(object sender, EventArgs e)
        {
            
            ViewModel.InputColor(4);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 5, first in the bottom row.
        /// </summary>
        private async void ColorPinkButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(5);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 6, second in the bottom row.
        /// </summary>
        private async void ColorOrangeButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(6);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 7, middle of the bottom row.
        /// </summary>
        private async void ColorBrownButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(7);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 8, fourth in the bottom row.
        /// </summary>
        private async void ColorPurpleButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(8);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }
        /// <summary>
        /// Index 9, last in the bottom row.
        /// </summary>
        private async void ColorBlackButton_Clicked(object sender, EventArgs e)
        {
            ViewModel.InputColor(9);
            if (App.SoundButtons)
            {
                await DependencyService.Get<ISoundManager>(DependencyFetchTarget.GlobalInstance).PlaySoundButtons("startgame");
            }
        }

        /// <summary>
        /// Waits half a second and then calls InitializeGame, the same call that OnAppearing makes.
        /// </summary>
        public virtual async void OnStartGameButton_Clicked(object sender, EventArgs e)
        {
            await System.Threading.Tasks.Task.Delay(500);
            ViewModel.InitializeGame();
        }

        /// <summary>
        /// Any type other than Approval appends the incorrect marker, not just an explicit failure.
        /// </summary>
        public virtual void OnAppendImagetoCollection(object sender, LargeImageValidationEventArgs args)
        {
            if (args.type == LargeImageValidationType.Approval)
                ViewModel.stackValidation.Add(approve);
            else
                ViewModel.stackValidation.Add(incorrect);
        }

        /// <summary>
        /// Empties the marker row.
        /// </summary>
        public virtual void OnRemoveImageFromCollection(object sender, EventArgs args)
        {
            // Removes only the references; the three shared marker objects stay alive and are
            // reused when the row is filled again.
            ViewModel.stackValidation.Clear();
        }

        /// <summary>
        /// Appends one circle placeholder per level without clearing first. Level 3 on an empty row
        /// gives three entries at positions 0 to 2, while a level of 0 or less adds none.
        /// </summary>
        public virtual void OnLevelLoad(object sender, LargeImageValidationEventArgs args)
        {
            for(int i = 0; i < args.level; i++)
            {
                ViewModel.stackValidation.Add(circleicon);
            }
        }

        /// <summary>
        /// Replaces the slot at args.position, which must index an existing entry, for example 0 to
        /// 2 after a level-3 load. Approval stores approve and any other type stores incorrect.
        /// </summary>
        public virtual void OnChangeImageFromCollection(object sender, LargeImageValidationEventArgs args)
        {
            if (args.type == LargeImageValidationType.Approval)
                ViewModel.stackValidation[args.position] = approve;
            else
                ViewModel.stackValidation[args.position] = incorrect;
        }

        /// <summary>
        /// Forwards to the view model; the page itself holds no score or level state.
        /// </summary>
        public void ResetGameIndicators()
        {
            ViewModel.ResetGameIndicators();
        }

    }
}
