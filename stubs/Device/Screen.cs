// Stands in for the phone's part: the renderers of Xamarin.Forms' Android platform (what shows a
// page, lays it out, sends Appearing/Disappearing, shows alerts) and the touch screen, including
// Droid/CustomGestureRecognizerRenderer.cs's swipe over the letter grid.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BrainO.Device
{
    /// <summary>
    /// The text screen: shows the visible page as numbered lines and takes touches and commands.
    /// </summary>
    public class Screen
    {
        private const string Help = "commands: <n> | tap <n> | tap <text> | switch <n> on|off | slider <n> <value> | date <n> <yyyy-mm-dd> | menu | back | answer <button> | drag <row> <col> <row> <col> (rows and columns count from 0) | sleep | resume | quit | help";

        private readonly Phone phone;
        private readonly List<object> dialogs = new List<object>();
        private readonly List<object> targets = new List<object>();
        private readonly List<string> touchables = new List<string>();
        private readonly HashSet<Cell> shownCells = new HashSet<Cell>();
        private Application app;
        private Page shown;
        private Page menuShown;
        private int toastsRendered;
        private bool detached;

        internal Screen(Phone phone)
        {
            this.phone = phone;
        }

        /// <summary>
        /// The top modal page, else the detail's current page, or the side menu when it is open.
        /// </summary>
        public Page VisiblePage
        {
            get { return phone.Loop.Invoke(() => Visible()); }
        }

        /// <summary>
        /// The open alert, or null.
        /// </summary>
        public AlertArguments Alert
        {
            get { return OpenDialog() as AlertArguments; }
        }

        /// <summary>
        /// The open action sheet, or null.
        /// </summary>
        public ActionSheetArguments ActionSheet
        {
            get { return OpenDialog() as ActionSheetArguments; }
        }

        /// <summary>
        /// The text shown for each touchable number, in order (number n is at n - 1).
        /// </summary>
        public IReadOnlyList<string> Touchables
        {
            get
            {
                return phone.Loop.Invoke(() =>
                {
                    Collect();
                    return touchables.ToList();
                });
            }
        }

        /// <summary>
        /// The visible page as text, with the open alert and the toasts shown since the last
        /// render.
        /// </summary>
        public string Render()
        {
            return phone.Loop.Invoke(() =>
            {
                List<string> lines = Collect();
                IReadOnlyList<string> toasts = phone.Toasts.Shown;
                for (; toastsRendered < toasts.Count; toastsRendered++)
                {
                    lines.Add("(toast) " + toasts[toastsRendered]);
                }

                return string.Join(Environment.NewLine, lines);
            });
        }

        public void Tap(int n)
        {
            TouchPage(() => Activate(Target(n)));
        }

        /// <summary>
        /// Taps the first touchable whose text contains the given text.
        /// </summary>
        public void Tap(string text)
        {
            TouchPage(() =>
            {
                Collect();
                int index = touchables.FindIndex(shownText => shownText.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                if (index < 0)
                {
                    throw new InvalidOperationException("nothing to tap shows \"" + text + "\"");
                }

                Activate(targets[index]);
            });
        }

        public void SetSwitch(int n, bool on)
        {
            TouchPage(() => TargetOf<Switch>(n).IsToggled = on);
        }

        public void SetSlider(int n, double value)
        {
            // Only Value is set here, so DragStarted and DragCompleted never fire. Android's
            // slider renderer raises them when a finger starts and stops moving the thumb.
            TouchPage(() => TargetOf<Slider>(n).Value = value);
        }

        /// <summary>
        /// Picks a date, as the platform's picker does: setting Date raises DateSelected.
        /// </summary>
        public void SetDate(int n, DateTime date)
        {
            TouchPage(() => TargetOf<DatePicker>(n).Date = date);
        }

        public void OpenMenu()
        {
            TouchPage(() => ((FlyoutPage)app.MainPage).IsPresented = true);
        }

        /// <summary>
        /// The back key: closes the menu, else lets the top page handle it (a modal pops itself,
        /// a navigation page pops its page).
        /// </summary>
        public void Back()
        {
            // The value SendBackButtonPressed returns is ignored, so a back press that no page
            // handles does nothing here. On Android the activity then handles the key and leaves
            // the app.
            TouchPage(() =>
            {
                Page modal = app.NavigationProxy.ModalStack.LastOrDefault();
                if (modal == null && app.MainPage is FlyoutPage flyout && flyout.IsPresented)
                {
                    flyout.IsPresented = false;
                    return;
                }

                (modal ?? app.MainPage).SendBackButtonPressed();
            });
        }

        /// <summary>
        /// Answers the open alert (its accept or cancel text) or action sheet (one of its texts).
        /// </summary>
        public void Answer(string button)
        {
            Do(() =>
            {
                object dialog = OpenDialog();
                if (dialog is AlertArguments alert)
                {
                    if (!Same(button, alert.Accept) && !Same(button, alert.Cancel))
                    {
                        throw new InvalidOperationException("the alert has no button \"" + button + "\"");
                    }

                    Close(dialog);
                    alert.SetResult(Same(button, alert.Accept));
                }
                else if (dialog is ActionSheetArguments sheet)
                {
                    string choice = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).FirstOrDefault(text => Same(button, text));
                    if (choice == null)
                    {
                        throw new InvalidOperationException("the action sheet has no button \"" + button + "\"");
                    }

                    Close(dialog);
                    sheet.SetResult(choice);
                }
                else
                {
                    throw new InvalidOperationException("no alert is open");
                }
            });
        }

        /// <summary>
        /// A finger swiped in a straight line over the letter grid (zero-based cells): what
        /// CustomGestureRecognizerRenderer does — collects the letters and each cell's colour,
        /// paints the cells #FF4500 and calls the page's OnWordDetected.
        /// </summary>
        public void Drag(int fromRow, int fromColumn, int toRow, int toColumn)
        {
            int rows = Math.Abs(toRow - fromRow);
            int columns = Math.Abs(toColumn - fromColumn);
            if (rows != 0 && columns != 0 && rows != columns)
            {
                throw new ArgumentException("a drag goes in a straight line: across, down or diagonal");
            }

            TouchPage(() =>
            {
                Page page = Visible();
                Grid grid = LetterGrid(page);
                if (grid == null)
                {
                    throw new InvalidOperationException("no letter grid on this page");
                }

                dynamic model = page.BindingContext;
                var colors = new Dictionary<string, Color>();
                var word = new StringBuilder();
                for (int step = 0; step <= Math.Max(rows, columns); step++)
                {
                    int row = fromRow + (step * Math.Sign(toRow - fromRow));
                    int column = fromColumn + (step * Math.Sign(toColumn - fromColumn));
                    CustomLabel cell = grid.Children.OfType<CustomLabel>().FirstOrDefault(label => Grid.GetRow(label) == row + 1 && Grid.GetColumn(label) == column + 1);
                    if (cell == null)
                    {
                        throw new ArgumentOutOfRangeException("no cell at row " + row + ", column " + column);
                    }

                    dynamic item = model.LetterItems[column][row];
                    colors[cell.Id.ToString()] = (Color)item.BackgroundLetter;
                    item.BackgroundLetter = Color.FromHex("#FF4500");
                    word.Append(cell.Text);
                }

                Action<string, Dictionary<string, Color>> detected = ((dynamic)page).OnWordDetected;
                detected?.Invoke(word.ToString(), colors);
            });
        }

        /// <summary>
        /// Runs one typed command line and returns the new screen (help lists the commands).
        /// </summary>
        public string Run(string command)
        {
            string message;
            try
            {
                message = Execute(command ?? string.Empty);
            }
            catch (Exception e)
            {
                message = "error: " + e.Message;
            }

            string screen = Render();
            return message == null ? screen : message + Environment.NewLine + screen;
        }

        internal void Show()
        {
            app = phone.App;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (sender, args) => Open(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (sender, args) => Open(args));
            app.DescendantAdded += (sender, args) => Prepare(args.Element);
            app.PropertyChanging += OnChanging;
            app.PropertyChanged += OnChanged;
            app.ModalPushed += (sender, args) => Refresh();
            app.ModalPopping += (sender, args) => HideIfUnder(args.Modal);
            app.ModalPopped += (sender, args) => Refresh();
            foreach (Element element in app.Descendants())
            {
                Prepare(element);
            }

            Refresh();
        }

        internal void Detach()
        {
            detached = true;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        private static bool Same(string typed, string button)
        {
            return button != null && string.Equals(typed.Trim(), button.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsUnder(Element element, Element container)
        {
            for (Element e = element; e != null; e = e.Parent)
            {
                if (e == container)
                {
                    return true;
                }
            }

            return false;
        }

        private static Page Leaf(Page page)
        {
            if (page is FlyoutPage flyout)
            {
                return Leaf(flyout.Detail);
            }

            if (page is IPageContainer<Page> container && container.CurrentPage != null)
            {
                return Leaf(container.CurrentPage);
            }

            return page;
        }

        private static Grid LetterGrid(Page page)
        {
            try
            {
                return page?.FindByName<Grid>("GridMain");
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string LabelText(Label label)
        {
            string text = label.FormattedText != null ? label.FormattedText.ToString() : label.Text;
            return (text ?? string.Empty).Replace("\r", string.Empty).Replace('\n', ' ').Trim();
        }

        private string Execute(string command)
        {
            string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return null;
            }

            string rest = string.Join(" ", words.Skip(1));
            int number;
            if (words.Length == 1 && int.TryParse(words[0], out number))
            {
                Tap(number);
                return null;
            }

            switch (words[0].ToLowerInvariant())
            {
                case "tap":
                    if (int.TryParse(rest, out number))
                    {
                        Tap(number);
                    }
                    else
                    {
                        Tap(rest);
                    }

                    return null;
                case "switch":
                    SetSwitch(int.Parse(words[1]), words[2].ToLowerInvariant() == "on");
                    return null;
                case "slider":
                    SetSlider(int.Parse(words[1]), double.Parse(words[2], CultureInfo.InvariantCulture));
                    return null;
                case "date":
                    SetDate(int.Parse(words[1]), DateTime.ParseExact(words[2], "yyyy-MM-dd", CultureInfo.InvariantCulture));
                    return null;
                case "menu":
                    OpenMenu();
                    return null;
                case "back":
                    Back();
                    return null;
                case "answer":
                    Answer(rest);
                    return null;
                case "drag":
                    Drag(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4]));
                    return null;
                case "sleep":
                case "quit":
                    phone.Quit();
                    return "(the app went to sleep)";
                case "resume":
                    phone.Resume();
                    return "(the app is back)";
                case "help":
                    return Help;
                default:
                    return "unknown command; " + Help;
            }
        }

        private void Do(Action action)
        {
            phone.Loop.Invoke(action);
            phone.Loop.RunUntilIdle();
        }

        /// <summary>
        /// A touch on the page: while an alert or action sheet is open, the page beneath takes none.
        /// </summary>
        private void TouchPage(Action action)
        {
            // While an alert is open every touch is refused here, the back key included. On
            // Android the back key cancels a DisplayAlert dialog, which completes it with false.
            if (OpenDialog() != null)
            {
                throw new InvalidOperationException("the alert must be answered first (answer <button>)");
            }

            Do(action);
        }

        private void Open(object dialog)
        {
            lock (dialogs)
            {
                dialogs.Add(dialog);
            }
        }

        private void Close(object dialog)
        {
            lock (dialogs)
            {
                dialogs.Remove(dialog);
            }
        }

        private object OpenDialog()
        {
            lock (dialogs)
            {
                // With several dialogs open, the oldest is the one shown and answered here. On
                // Android the dialog opened last sits on top and takes the touch.
                return dialogs.FirstOrDefault();
            }
        }

        /// <summary>
        /// What a renderer gives every element: the platform is there, so it lays out and shows
        /// alerts; navigation containers are watched so pages appear and disappear.
        /// </summary>
        private void Prepare(Element element)
        {
            if (element is VisualElement visual && !visual.IsPlatformEnabled)
            {
                visual.IsPlatformEnabled = true;
                if (element is Page page)
                {
                    page.PropertyChanging += OnChanging;
                    page.PropertyChanged += OnChanged;
                }

                if (element is NavigationPage navigation)
                {
                    var controller = (INavigationPageController)navigation;
                    controller.PopRequested += (sender, args) => HideIfUnder(args.Page);
                    controller.PopToRootRequested += (sender, args) => HideIfUnder(navigation.CurrentPage == navigation.RootPage ? null : navigation.CurrentPage);
                }
            }
        }

        private void OnChanging(object sender, PropertyChangingEventArgs args)
        {
            if (args.PropertyName == "Detail" || args.PropertyName == "CurrentPage" || args.PropertyName == "MainPage")
            {
                HideIfUnder((Element)sender);
            }
        }

        private void OnChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Detail" || args.PropertyName == "CurrentPage" || args.PropertyName == "MainPage" || args.PropertyName == "IsPresented")
            {
                Refresh();
            }
        }

        private void HideIfUnder(Element container)
        {
            if (shown != null && container != null && IsUnder(shown, container))
            {
                Page page = shown;
                shown = null;
                page.SendDisappearing();
            }
        }

        /// <summary>
        /// Sends Disappearing to the page no longer shown, and lays out the newly visible page
        /// and sends it Appearing.
        /// </summary>
        private void Refresh()
        {
            if (detached || app?.MainPage == null)
            {
                return;
            }

            Page modal = app.NavigationProxy.ModalStack.LastOrDefault();
            Page page = Leaf(modal ?? app.MainPage);
            if (page != shown)
            {
                HideIfUnder(shown);
                shown = page;
                Appear(page);
            }

            Page menu = modal == null && app.MainPage is FlyoutPage flyout && flyout.IsPresented ? flyout.Flyout : null;
            if (menu != menuShown)
            {
                Page closed = menuShown;
                menuShown = menu;
                closed?.SendDisappearing();
                if (menu != null)
                {
                    Appear(menu);
                }
            }
        }

        private void Appear(Page page)
        {
            Prepare(page);
            foreach (Element element in page.Descendants())
            {
                Prepare(element);
            }

            // Whatever page is visible is laid out across the full 360 x 640 screen. On Android
            // the status bar and a NavigationPage's toolbar take part of the height, so a page
            // laid out here is taller than on a phone.
            page.Layout(new Rectangle(0, 0, App.ScreenWidth, App.ScreenHeight));
            page.SendAppearing();
        }

        private Page Visible()
        {
            Refresh();
            return menuShown ?? shown;
        }

        private object Target(int n)
        {
            Collect();
            if (n < 1 || n > targets.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(n), "no touchable number " + n);
            }

            return targets[n - 1];
        }

        private T TargetOf<T>(int n) where T : class
        {
            T target = Target(n) as T;
            if (target == null)
            {
                throw new InvalidOperationException("number " + n + " is not a " + typeof(T).Name.ToLowerInvariant());
            }

            return target;
        }

        private void Activate(object target)
        {
            switch (target)
            {
                case Button button:
                    if (button.IsEnabled)
                    {
                        // Only Clicked is raised. Android's button renderer also sends Pressed and
                        // Released as the finger goes down and up.
                        button.SendClicked();
                    }

                    break;
                case ToolbarItem item:
                    if (item.IsEnabled)
                    {
                        ((IMenuItemController)item).Activate();
                    }

                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case Row row:
                    row.Tap();
                    break;
                case View view:
                    // Every tap recognizer on the view fires, whatever its NumberOfTapsRequired.
                    // On Android a single tap fires only the recognizers that ask for one tap.
                    foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    {
                        tap.SendTapped(view);
                    }

                    break;
            }
        }

        /// <summary>
        /// The visible page's lines; fills the touchables and what each number touches.
        /// </summary>
        private List<string> Collect()
        {
            targets.Clear();
            touchables.Clear();
            var lines = new List<string>();
            Page page = Visible();
            if (page == null)
            {
                return lines;
            }

            lines.Add("== " + page.Title + " ==");
            foreach (ToolbarItem item in page.ToolbarItems)
            {
                Touch(lines, item, item.Text);
            }

            Walk(page, LetterGrid(page), lines);

            object dialog = OpenDialog();
            if (dialog is AlertArguments alert)
            {
                lines.Add("! " + alert.Title + ": " + alert.Message);
                lines.Add("! answer " + string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(text => text != null)));
            }
            else if (dialog is ActionSheetArguments sheet)
            {
                lines.Add("! " + sheet.Title);
                lines.Add("! answer " + string.Join(" | ", sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(text => text != null)));
            }

            return lines;
        }

        private void Touch(List<string> lines, object target, string text)
        {
            targets.Add(target);
            touchables.Add(text);
            lines.Add("[" + targets.Count + "] " + text);
        }

        private void Walk(Element element, Grid letters, List<string> lines)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }

            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                var texts = new List<string>();
                Gather(view, texts, false);
                if (texts.Count == 0)
                {
                    Gather(view, texts, true);
                }

                if (texts.Count > 0)
                {
                    Touch(lines, view, string.Join(" ", texts));
                }

                return;
            }

            if (element == letters)
            {
                WalkGrid(letters, lines);
                return;
            }

            switch (element)
            {
                case ListView list:
                    WalkList(list, lines);
                    return;
                case Button button:
                    string caption = (button.Text ?? string.Empty).Trim();
                    if (caption.Length == 0 && button is BtnImgRender picture && picture.Source is FileImageSource file)
                    {
                        // A picture-only button shows the name of its picture.
                        caption = "(" + file.File + ")";
                    }

                    Touch(lines, button, caption + (button.IsEnabled ? string.Empty : " (disabled)"));
                    return;
                case Label label:
                    string text = LabelText(label);
                    if (text.Length > 0)
                    {
                        lines.Add("    " + text);
                    }

                    return;
                case Switch toggle:
                    Touch(lines, toggle, "switch " + (toggle.IsToggled ? "on" : "off"));
                    return;
                case Slider slider:
                    Touch(lines, slider, "slider " + slider.Value.ToString(CultureInfo.InvariantCulture) + " (" + slider.Minimum.ToString(CultureInfo.InvariantCulture) + ".." + slider.Maximum.ToString(CultureInfo.InvariantCulture) + ")");
                    return;
                case DatePicker picker:
                    Touch(lines, picker, "date " + picker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    return;
            }

            foreach (Element child in element.LogicalChildren)
            {
                Walk(child, letters, lines);
            }
        }

        /// <summary>
        /// The texts inside a view (or, with images, the names of its pictures).
        /// </summary>
        private void Gather(Element element, List<string> texts, bool images)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }

            string text = null;
            if (images && element is Image image)
            {
                text = image.Source is FileImageSource file ? file.File : image.Source is UriImageSource uri ? uri.Uri?.ToString() : null;
            }
            else if (!images && element is Label label)
            {
                text = LabelText(label);
            }
            else if (!images && element is Button button)
            {
                text = button.Text?.Trim();
            }

            if (!string.IsNullOrEmpty(text))
            {
                texts.Add(text);
            }

            foreach (Element child in element.LogicalChildren)
            {
                Gather(child, texts, images);
            }
        }

        private void WalkGrid(Grid grid, List<string> lines)
        {
            List<CustomLabel> cells = grid.Children.OfType<CustomLabel>().ToList();
            int rows = cells.Count == 0 ? 0 : cells.Max(cell => Grid.GetRow(cell));
            int columns = cells.Count == 0 ? 0 : cells.Max(cell => Grid.GetColumn(cell));
            for (int row = 1; row <= rows; row++)
            {
                var letters = new List<string>();
                for (int column = 1; column <= columns; column++)
                {
                    CustomLabel cell = cells.FirstOrDefault(label => Grid.GetRow(label) == row && Grid.GetColumn(label) == column);
                    letters.Add(string.IsNullOrEmpty(cell?.Text) ? "." : cell.Text);
                }

                lines.Add("    " + string.Join(" ", letters));
            }
        }

        private void WalkList(ListView list, List<string> lines)
        {
            ITemplatedItemsList<Cell> items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (int index = 0; index < items.Count; index++)
                {
                    Touch(lines, new Row(list, -1, index, items[index]), CellText(items[index]));
                }

                return;
            }

            for (int group = 0; group < items.Count; group++)
            {
                ITemplatedItemsList<Cell> groupItems = items.GetGroup(group);
                lines.Add("    -- " + CellText(groupItems.HeaderContent) + " --");

                for (int index = 0; index < groupItems.Count; index++)
                {
                    Touch(lines, new Row(list, group, index, groupItems[index]), CellText(groupItems[index]));
                }
            }
        }

        private string CellText(Cell cell)
        {
            // A list's renderer sends Appearing once, when it first shows the cell.
            if (cell != null && shownCells.Add(cell))
            {
                cell.SendAppearing();
            }

            var texts = new List<string>();
            if (cell is TextCell textCell)
            {
                texts.Add(textCell.Text);
                texts.Add(textCell.Detail);
            }
            else if (cell is ViewCell viewCell && viewCell.View != null)
            {
                Prepare(viewCell.View);
                foreach (Element element in viewCell.View.Descendants())
                {
                    Prepare(element);
                }

                Gather(viewCell.View, texts, false);
            }

            string shownText = string.Join(" ", texts.Where(text => !string.IsNullOrEmpty(text)));
            return shownText.Length > 0 ? shownText : "(row)";
        }

        /// <summary>
        /// A list row: a tap selects its item and raises ItemTapped, as the list's renderer does.
        /// </summary>
        private sealed class Row
        {
            private readonly ListView list;
            private readonly int group;
            private readonly int index;
            private readonly Cell cell;

            public Row(ListView list, int group, int index, Cell cell)
            {
                this.list = list;
                this.group = group;
                this.index = index;
                this.cell = cell;
            }

            public void Tap()
            {
                if (group < 0)
                {
                    list.NotifyRowTapped(index, cell);
                }
                else
                {
                    list.NotifyRowTapped(group, index, cell);
                }
            }
        }
    }
}
