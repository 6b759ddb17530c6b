/*
 * Observable collection of items tagged with a read-only key, filled once from the given sequence
 * at construction.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BrainO.Helpers
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                Items.Add(item);
        }
    }
}
