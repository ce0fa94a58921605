/*
 * Holds preallocated event-argument objects for collection notifications: a "Count" property
 * change, an "Item[]" indexer change and a Reset collection change. Each raise can reuse one
 * shared read-only instance instead of allocating a new one.
 */
using System.Runtime.CompilerServices;

namespace System.Collections.ObjectModel
{
    internal static class EventArgsCache
    {
        internal static readonly System.ComponentModel.PropertyChangedEventArgs CountPropertyChanged =
            new System.ComponentModel.PropertyChangedEventArgs("Count");
        internal static readonly System.ComponentModel.PropertyChangedEventArgs IndexerPropertyChanged =
            new System.ComponentModel.PropertyChangedEventArgs("Item[]");
        internal static readonly System.Collections.Specialized.NotifyCollectionChangedEventArgs ResetCollectionChanged =
            new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset);
    }
}
