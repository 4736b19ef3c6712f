/*
 * Backs the job editor's identifier settings: how batch and document identifiers are formed and
 * which counters are offered, as bindable properties notified through ObservableObject.
 * IdCounterOption is a plain row with no change notification of its own, so an edit to a row
 * already shown raises nothing. The counter lists are replaced as whole lists.
 */
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor.ViewModels;

/// <summary>
/// NotFound is never set by this class; whoever builds the row fills all three properties.
/// </summary>
internal class IdCounterOption
{
    public string Name { get; set; }

    public string Value { get; set; }

    public bool NotFound { get; set; }
}

internal class JobEditorIdentifiersViewModel : ObservableObject
{
    private bool _tabVisible;

    public bool TabVisible
    {
        get => _tabVisible;
        set => SetValueProperty(ref _tabVisible, value);
    }

    private BatchIdentifierSources _documentIdentifierBehaviour;

    public BatchIdentifierSources DocumentIdentifierBehaviour
    {
        get => _documentIdentifierBehaviour;
        set => SetValueProperty(ref _documentIdentifierBehaviour, value);
    }

    private string _batchPrefix;

    public string BatchPrefix
    {
        get => _batchPrefix;
        set => SetProperty(ref _batchPrefix, value);
    }

    private string _incrementingSuffix;

    public string IncrementingSuffix
    {
        get => _incrementingSuffix;
        set => SetProperty(ref _incrementingSuffix, value);
    }

    private string _nextDocumentId;

    /// <summary>
    /// Next and restart values are kept as strings, so no numeric parsing or comparison between
    /// them happens here.
    /// </summary>
    public string NextDocumentId
    {
        get => _nextDocumentId;
        set => SetProperty(ref _nextDocumentId, value);
    }

    private string _restartDocumentIdAt;

    public string RestartDocumentIdAt
    {
        get => _restartDocumentIdAt;
        set => SetProperty(ref _restartDocumentIdAt, value);
    }

    private bool _displayIdentifiersAtBatchStart;

    public bool DisplayIdentifiersAtBatchStart
    {
        get => _displayIdentifiersAtBatchStart;
        set => SetValueProperty(ref _displayIdentifiersAtBatchStart, value);
    }

    private List<IdCounterOption> _batchIdCounters;

    /// <summary>
    /// A List, not an observable collection: adding or removing rows in place does not go through
    /// this setter, so only reassignment raises a change from here.
    /// </summary>
    public List<IdCounterOption> BatchIdCounters
    {
        get => _batchIdCounters;
        set => SetProperty(ref _batchIdCounters, value);
    }

    private string _selectedBatchIdCounter;

    /// <summary>
    /// Stores a string, not an IdCounterOption, and is not checked against BatchIdCounters; the
    /// same holds for SelectedDocumentIdCounter.
    /// </summary>
    public string SelectedBatchIdCounter
    {
        get => _selectedBatchIdCounter;
        set => SetProperty(ref _selectedBatchIdCounter, value);
    }

    private List<IdCounterOption> _documentIdCounters;

    public List<IdCounterOption> DocumentIdCounters
    {
        get => _documentIdCounters;
        set => SetProperty(ref _documentIdCounters, value);
    }

    private string _selectedDocumentIdCounter;

    public string SelectedDocumentIdCounter
    {
        get => _selectedDocumentIdCounter;
        set => SetProperty(ref _selectedDocumentIdCounter, value);
    }

    private string _idCounterUpdateMessage;

    public string IdCounterUpdateMessage
    {
        get => _idCounterUpdateMessage;
        set => SetProperty(ref _idCounterUpdateMessage, value);
    }
}
