/*
 * Observable collection that adds many items while raising one Reset notification, instead of one
 * Add event per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public class SpObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null) throw new ArgumentNullException("items");
            CheckReentrancy();
            foreach (var i in items)
            {
                // Adding to the inner Items list skips per-item events; CheckReentrancy throws
                // when reentrant changes are blocked.
                Items.Add(i);
            }
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
