/*
 * Shows one view per item of ItemsSource, made from ItemTemplate and bound to that item, in a
 * StackLayout that is the scroll view's content. Setting ItemsSource moves the change subscription
 * to the new collection, and any change rebuilds the whole stack from scratch.
 */
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace BrainO
{
    /// <summary>
    /// A scroll view that shows one ItemTemplate view per item of ItemsSource, in the scroll
    /// direction, and follows the collection's adds, replacements and clears.
    /// </summary>
    public class CustomScrollView<T> : ScrollView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CustomScrollView<T>), null,
                propertyChanged: (bindable, oldValue, newValue) => ((CustomScrollView<T>)bindable).OnItemsSourceChanged(oldValue as IEnumerable, newValue as IEnumerable));

        private readonly StackLayout itemsLayout = new StackLayout();

        public CustomScrollView()
        {
            Content = itemsLayout;
        }

        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Unhooking the old collection keeps a replaced source from still rebuilding this view.
        /// </summary>
        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnCollectionChanged;
            }
            if (newItems is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnCollectionChanged;
            }
            Rebuild();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            // Orientation is read on each rebuild, so changing it later shows only at the next
            // rebuild.
            itemsLayout.Orientation = Orientation == ScrollOrientation.Horizontal ? StackOrientation.Horizontal : StackOrientation.Vertical;
            itemsLayout.Children.Clear();
            // ItemTemplate is not bindable and has no change callback: set it before ItemsSource,
            // or the first rebuild shows nothing.
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                // Each item gets a new view; a template whose root is not a View throws here.
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                itemsLayout.Children.Add(view);
            }
        }
    }
}
