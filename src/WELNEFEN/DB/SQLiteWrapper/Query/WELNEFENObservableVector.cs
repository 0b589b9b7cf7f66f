using System.Collections.Generic;
using System.Collections.ObjectModel;
using Windows.Foundation.Collections;

namespace WELNEFEN.DB.SQLiteWrapper.Query
{
    /// <summary>
    /// Rows handed out as the projection's IVector: an observable list.
    /// </summary>
    public sealed class WELNEFENObservableVector<T> : ObservableCollection<T>, IVector<T>
    {
        /// <summary>
        /// The items are copied once: later changes to the source are not seen, and changes to this
        /// collection raise CollectionChanged.
        /// </summary>
        public WELNEFENObservableVector(IEnumerable<T> items) : base(items)
        {
        }
    }

    public static class WELNEFENObservableVectorExtensions
    {
        public static IVector<T> ToWELNEFENObservableVector<T>(this IEnumerable<T> items)
        {
            return new WELNEFENObservableVector<T>(items);
        }
    }
}
