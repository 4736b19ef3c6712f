using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// 
    /// An collection for nodes to be used in a treeview.
    /// A more general implementation of ObservableCollection that supports
    /// adding a range of items with a single change notification.
    /// 
    public class SPObservableCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        ///
        /// Adds a range of items to the collection.
        ///
        ///Item to add to the collection.
        ///Raised when all of the items have
        ///been added to the collection.
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // Throws if a CollectionChanged handler is modifying the collection.
            CheckReentrancy();

            foreach (var item in items)
            {
                // Adding to Items skips per-item events. One Reset is raised at the end, even when
                // items is empty.
                this.Items.Add(item);
            }

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
