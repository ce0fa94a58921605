using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Collections.ObjectModel
{
    /// <summary>
    /// An ObservableCollection that adds a range of items with one notification instead of one per item.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Adds the items and raises a single Reset (or one Add when only one item was added).
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));

            CheckReentrancy();

            var startIndex = Count;
            var added = new List<T>();
            foreach (var item in collection)
            {
                Items.Add(item);
                added.Add(item);
            }

            if (added.Count == 0)
                return;

            OnPropertyChanged(EventArgsCache.CountPropertyChanged);
            OnPropertyChanged(EventArgsCache.IndexerPropertyChanged);

            if (added.Count == 1)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added[0], startIndex));
            else
                OnCollectionChanged(EventArgsCache.ResetCollectionChanged);
        }
    }
}
