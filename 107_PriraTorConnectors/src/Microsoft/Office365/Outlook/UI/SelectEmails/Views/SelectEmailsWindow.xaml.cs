/*
 * Code-behind for an email selection window whose grid loads more messages when the user scrolls
 * to the bottom. The scroll handler finds the incremental-loading collection either as the
 * ItemsSource itself or behind a collection view, and LoadMoreItems queues the next load on the
 * dispatcher while more items remain and the download limit has not been reached.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.ViewModels;
using System.ComponentModel;
using PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Controls;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI.SelectEmails.Views
{
    /// <summary>
    /// Interaction logic for SelectEmailsWindow.xaml
    /// </summary>
    public partial class SelectEmailsWindow : Window
    {
        /// <summary>
        /// Captured in the constructor, so this is the context of the thread that creates the
        /// window.
        /// </summary>
        protected SynchronizationContext SynchronizationContext { get; }

        internal SelectEmailsWindow()
        {
            InitializeComponent();

            SynchronizationContext = SynchronizationContext.Current;
        }
        private void DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Exact equality means a load starts only when the view is scrolled fully to the
            // bottom.
            if (e.VerticalOffset + e.ViewportHeight == e.ExtentHeight) // Value of extent height seems to increase on each load more
            {
                if (sender is ItemsControl items_control)
                {
                    BeginLoadMoreItems(items_control);
                }
            }
        }
        private void BeginLoadMoreItems(ItemsControl items_control)
        {
            if (items_control.ItemsSource is ISupportIncrementalLoading<MessageGridItemViewModel> collection)
            {
                LoadMoreItems(collection);
            }
            else if (items_control.ItemsSource is ICollectionView collection_view)
            {
                // A view over any other kind of source is ignored.
                if (collection_view.SourceCollection is not ISupportIncrementalLoading<MessageGridItemViewModel> source_collection)
                {
                    return;
                }

                LoadMoreItems(source_collection);
            }
        }
        private void LoadMoreItems(ISupportIncrementalLoading<MessageGridItemViewModel> collection)
        {
            if (collection.HasMoreItems && !collection.DownloadLimitReached)
            {
                // The load is queued but not awaited, so the handler returns at once and the grid
                // grows when the load completes.
                Dispatcher.InvokeAsync(async () => await collection.LoadMoreItemsAsync(CancellationToken.None));
            }
        }
    }
}
