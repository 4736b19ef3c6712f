/*
 * Runs the batch manager window, which lists stored batches newest first and lets the user open
 * exactly one batch or delete one or more. OnInitialise builds the view model and its commands,
 * and each command's enabled state depends on IsBusy and SelectedBatchesCount. The view reports
 * its selection size through UpdateSelectedBatchesCount. Opening a batch sets BatchToOpen and
 * closes the window with DialogResult true, so a caller should read BatchToOpen only after a true
 * result. Deletion goes through the injected callback, and every change to the list is followed by
 * RefreshIds so that row indexes stay contiguous.
 */
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Desktop.Testing;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MessageBox = System.Windows.MessageBox;

namespace PriraTor.Desktop.UI.Wpf.BatchManager
{
    using BatchManagerPresenterBase = PresenterWindow<BatchManagerViewModel, BatchManagerView>;

    internal class BatchManagerPresenter : BatchManagerPresenterBase
    {
        /// <summary>
        /// Deletes a stored batch by its Guid. When this is null the Delete command stays disabled,
        /// and that is what makes the null-forgiving call in Delete hold.
        /// </summary>
        private readonly Action<Guid>? _deleteBatch;
        private readonly ILogger _logger;

        private readonly IEnumerable<StoredBatchViewModel> _batches;
        private IItemProgressFactory ItemProgressFactory { get; }

        public BatchManagerPresenter(IEnumerable<StoredBatchViewModel> batches, Action<Guid>? delete_batch, IWindowPositioner window_positioner, ILogger logger, IItemProgressFactory item_progress_factory) : base(window_positioner)
        {
            this._batches = batches;
            this._deleteBatch = delete_batch;
            this._logger = logger;
            ItemProgressFactory = item_progress_factory;
        }

        protected override void OnInitialise()
        {
            ViewModel = new BatchManagerViewModel { WindowTitle = $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Batch Manager" };

            // Batches are sorted by SaveDate descending so the newest comes first, and RefreshIds
            // then numbers the rows in this order.
            ViewModel.StoredBatches = new ObservableCollection<StoredBatchViewModel>(_batches.OrderByDescending(batch => batch.SaveDate));
            // The property names passed to Register are the view model properties that these
            // CanExecute conditions read.
            ViewModel.Open = Register(new DelegateCommand(Open, () => !ViewModel.IsBusy && ViewModel.SelectedBatchesCount == 1), nameof(ViewModel.IsBusy), nameof(ViewModel.SelectedBatchesCount));
            ViewModel.Delete = Register(new DelegateCommand(Delete, () => !ViewModel.IsBusy && ViewModel.SelectedBatchesCount > 0 && _deleteBatch != null), nameof(ViewModel.IsBusy), nameof(ViewModel.SelectedBatchesCount));
            ViewModel.Close = Register(new DelegateCommand(() => View.Close(), () => !ViewModel.IsBusy), nameof(ViewModel.IsBusy));

            // A null selection list counts as zero selected batches.
            ViewModel.UpdateSelectedBatchesCount = new DelegateCommand<IList?>(selected_items => ViewModel.SelectedBatchesCount = selected_items != null ? selected_items.Count : 0);

            RefreshIds();
        }

        protected override void OnAttachViewEvents()
        {
            WindowManagerDeprecated.AttachLoggerKeyBindings(View, _logger);
            FenveTiaOrWindow.AttachAnyTestingEvents(View);
        }

        protected override void OnAttachViewModelEvents()
        {
        }

        /// <summary>
        /// Holds Guid.Empty unless Open ran, so it is meaningful only when the dialog returned
        /// true.
        /// </summary>
        public Guid BatchToOpen { get; set; }

        private void Open()
        {
            // This relies on the Open command being enabled only when the selected count is
            // exactly 1.
            BatchToOpen = ViewModel.StoredBatches.Where(batch => batch.Selected).First().Guid;
            View.DialogResult = true;
            View.Close();
        }

        private void Delete()
        {
            // The selection is copied to an array before the loop because the loop removes items
            // from StoredBatches.
            StoredBatchViewModel[] selectedBatches = ViewModel.StoredBatches.Where(batch => batch.Selected).ToArray();

            var result = MessageBox.Show($"Are you sure you would like to delete the {selectedBatches.Length} selected batch{(selectedBatches.Length == 1 ? string.Empty : "es")}?\n\n(This operation can not be undone)",
                    ApplicationInstance.ApplicationInfo.ApplicationName + " - Confirm Delete",
                    MessageBoxButton.YesNo, MessageBoxImage.Warning);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            _logger.LogInformation($"User deleting {selectedBatches.Length} selected batch{(selectedBatches.Length == 1 ? string.Empty : "es")}");

            foreach (var batch in selectedBatches)
            {
                try
                {
                    // The first failure stops the loop. Batches already deleted stay removed from
                    // the list, while the failed one and any after it remain, and the indexes are
                    // renumbered before returning.
                    _deleteBatch!(batch.Guid);
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                    var message = $"Failed to delete batch with ID {batch.Guid}. Error = '{ex.Message}'";
                    _logger.LogWarning(message);
                    MessageBox.Show(message, $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Delete Batch Failed", MessageBoxButton.OK, MessageBoxImage.Warning);
                    RefreshIds();
                    return;
                }

                ViewModel.StoredBatches.Remove(batch);
            }

            RefreshIds();
        }

        private void RefreshIds()
        {
            // Sets each row's Index to its position. For example, after the second of three rows
            // is removed, the remaining two get 0 and 1.
            for (int i = 0; i < ViewModel.StoredBatches.Count; i++)
            {
                ViewModel.StoredBatches[i].Index = i;
            }
        }
    }
}
