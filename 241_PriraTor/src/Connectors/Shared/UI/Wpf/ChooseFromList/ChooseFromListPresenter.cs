/*
 * Backs a dialog that lets the user pick one or more items from a list and then reports which
 * items were picked and where they sit in that list. The presenter copies the options into a new
 * view model and wires its commands to private methods. It listens to the view model's
 * SelectedItems collection so it can keep AllItemsSelected up to date. Ok or Cancel set the dialog
 * result and fill SelectedItems and SelectedIndices, which the caller reads once the window has
 * closed.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;

using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.UI.Wpf.ChooseFromList;

/// <summary>
/// SelectedItems seeds two things: its first entry becomes the single selection and the whole list
/// becomes the starting multi-select collection.
/// </summary>
internal sealed class ChooseFromListOptions
{
    public required string Title { get; init; }

    public required string? Prompt { get; init; }

    public required string Tooltip { get; init; }

    public required bool AllowMultiSelect { get; init; }

    public required IReadOnlyList<object> AvailableItems { get; init; }

    public required IReadOnlyList<object> SelectedItems { get; init; }

    public required string DisplayMember { get; init; }
}

internal sealed class ChooseFromListPresenter : PresenterWindow<ChooseFromListViewModel, ChooseFromListView>
{
    private readonly ChooseFromListOptions _options;
    private readonly ILogger _logger;

    /// <summary>
    /// Guard shared by UpdateAllItemsSelected, SelectAll and UnselectAll. Each Clear or Add inside
    /// SelectAll or UnselectAll raises CollectionChanged, and while the flag is set the update
    /// handler returns at once.
    /// </summary>
    private bool _ignoreSelectAllChange;

    public IEnumerable<object> SelectedItems { get; private set; } = [];

    /// <summary>
    /// Positions in the AvailableItems array, found with Array.IndexOf, so an item that is not in
    /// the array gives -1. Example: available [a, b, c] and selected [c, a] give [2, 0].
    /// </summary>
    public IEnumerable<int> SelectedIndices { get; private set; } = [];

    public ChooseFromListPresenter(ChooseFromListOptions options, IWindowPositioner window_positioner, ILogger logger)
        : base(window_positioner)
    {
        _options = options;
        _logger = logger;
    }

    protected override void OnAttachViewEvents()
    {
        View.ContentRendered += OnWindowContentRendered;
    }

    /// <summary>
    /// The check waits until the content has rendered, so the window already exists as the message
    /// box owner before the dialog cancels itself.
    /// </summary>
    private void OnWindowContentRendered(object? sender, EventArgs e)
    {
        if (_options.AvailableItems == null || _options.AvailableItems.Count == 0)
        {
            MessageBox.Show(View, "There are no items to display.");
            Cancel();
        }
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    protected override void OnInitialise()
    {
        // AvailableItems is copied to an array, which Ok later searches by position. SelectedItem
        // starts as the first preselected item, or null if none were given.
        ViewModel = new ChooseFromListViewModel
        {
            Title = _options.Title,
            Prompt = _options.Prompt,
            Tooltip = _options.Tooltip,
            AvailableItems = _options.AvailableItems.ToArray(),
            AllowMultiSelect = _options.AllowMultiSelect,
            SelectedItem = _options.SelectedItems.FirstOrDefault(),
            SelectedItems = new ObservableCollection<object>(_options.SelectedItems),
            AcceptSingleItem = Register(new DelegateCommand(Ok, CanAcceptSingleItem), nameof(ChooseFromListViewModel.SelectedItem)),
            CopySelectedItemsToClipboard = new DelegateCommand(CopySelectedItemsToClipboard),
            SelectAll = new DelegateCommand(SelectAll),
            UnselectAll = new DelegateCommand(UnselectAll),
            Ok = Register(new DelegateCommand(Ok, CanOk), nameof(ChooseFromListViewModel.SelectedItem)),
            Cancel = new DelegateCommand(Cancel),
        };

        // Runs once before the handler is attached, so the flag matches any preselection from the
        // start.
        UpdateAllItemsSelected();
        ViewModel.SelectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
    }

    private void OnSelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateAllItemsSelected();
    }

    private void UpdateAllItemsSelected()
    {
        if (_ignoreSelectAllChange)
        {
            return;
        }

        _ignoreSelectAllChange = true;
        try
        {
            // Compares counts only. For example, 3 selected out of 3 available gives true, and 0
            // selected out of 0 available also gives true.
            ViewModel.AllItemsSelected = ViewModel.SelectedItems.Count == ViewModel.AvailableItems.Length;
        }
        finally
        {
            _ignoreSelectAllChange = false;
        }
    }

    private void SelectAll()
    {
        if (_ignoreSelectAllChange)
        {
            return;
        }

        _ignoreSelectAllChange = true;
        try
        {
            // Rebuilds the selection to hold every available item in array order.
            ViewModel.SelectedItems.Clear();
            foreach (var item in ViewModel.AvailableItems)
            {
                ViewModel.SelectedItems.Add(item);
            }
        }
        finally
        {
            _ignoreSelectAllChange = false;
        }
    }

    private void UnselectAll()
    {
        if (_ignoreSelectAllChange)
        {
            return;
        }

        _ignoreSelectAllChange = true;
        try
        {
            ViewModel.SelectedItems.Clear();
        }
        finally
        {
            _ignoreSelectAllChange = false;
        }
    }

    private void CopySelectedItemsToClipboard()
    {
        try
        {
            // Each selected item goes on its own line using its ToString text, and a null result
            // becomes an empty line.
            var lines = ViewModel.SelectedItems.Select(x => x.ToString() ?? string.Empty);
            Clipboard.SetText(string.Join(Environment.NewLine, lines));
        }
        catch (Exception ex)
        {
            // A failed clipboard write is only logged; the dialog stays open.
            _logger.LogWarning(ex, "Copy to clipboard failed. Ex={exception}", ex);
        }
    }

    private void Ok()
    {
        View.DialogResult = true;
        // In single-select mode the result is a one-item list holding SelectedItem. In
        // multi-select mode it is the view model's own collection, not a copy.
        SelectedItems = !_options.AllowMultiSelect
            ? [ViewModel.SelectedItem!]
            : ViewModel.SelectedItems;

        SelectedIndices = [.. SelectedItems.Select(item => Array.IndexOf(ViewModel.AvailableItems, item))];
    }

    private bool CanOk()
    {
        // Multi-select can always confirm, even with nothing selected. Single-select needs an item
        // to be chosen.
        return _options.AllowMultiSelect || ViewModel.SelectedItem != null;
    }

    private bool CanAcceptSingleItem()
    {
        return _options.AllowMultiSelect || ViewModel.SelectedItem != null;
    }

    private void Cancel()
    {
        // Both results are reset to empty, so a cancelled dialog reports no selection.
        View.DialogResult = false;
        SelectedItems = [];
        SelectedIndices = [];
    }
}
