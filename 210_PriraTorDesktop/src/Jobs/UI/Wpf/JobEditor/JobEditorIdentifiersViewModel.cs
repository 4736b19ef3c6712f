/*
 * Holds the identifiers tab's settings as bindable properties. These cover the document identifier
 * behaviour, the batch prefix and incrementing suffix, the next and restart document IDs, and
 * whether identifiers are shown at batch start. It also holds separate batch and document counter
 * lists, each with a selection kept as a string, and a message about counter updates. IDs are kept
 * as strings and nothing here parses or validates them.
 */
using System.Collections.Generic;
using System.Windows;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Jobs.UI.Wpf.JobEditor;

internal class JobEditorIdentifiersViewModel : ObservableObject
{
    private bool _tabVisible;

    public JobEditorIdentifiersViewModel()
    {
    }

    public bool TabVisible
    {
        get { return _tabVisible; }
        set { SetValueProperty(ref _tabVisible, value); }
    }

    /// <summary>
    /// Stores the enum value only; changing it does not update any of the other fields here.
    /// </summary>
    private BatchIdentifierSources _documentIdentifierBehaviour;

    public BatchIdentifierSources DocumentIdentifierBehaviour
    {
        get { return _documentIdentifierBehaviour; }
        set { SetValueProperty(ref _documentIdentifierBehaviour, value); }
    }

    private string _batchPrefix = string.Empty;

    public string BatchPrefix
    {
        get { return _batchPrefix; }
        set { SetProperty(ref _batchPrefix, value); }
    }

    private string _incrementingSuffix = string.Empty;

    public string IncrementingSuffix
    {
        get { return _incrementingSuffix; }
        set { SetProperty(ref _incrementingSuffix, value); }
    }

    private string _nextDocumentId = string.Empty;

    /// <summary>
    /// Kept as text; no check here that it is numeric or lies below RestartDocumentIdAt.
    /// </summary>
    public string NextDocumentId
    {
        get { return _nextDocumentId; }
        set { SetProperty(ref _nextDocumentId, value); }
    }

    private string _restartDocumentIdAt = string.Empty;

    public string RestartDocumentIdAt
    {
        get { return _restartDocumentIdAt; }
        set { SetProperty(ref _restartDocumentIdAt, value); }
    }

    private bool _displayIdentifiersAtBatchStart;

    public bool DisplayIdentifiersAtBatchStart
    {
        get { return _displayIdentifiersAtBatchStart; }
        set { SetValueProperty(ref _displayIdentifiersAtBatchStart, value); }
    }

    private List<IdCounterOption> _batchIdCounters = [];

    /// <summary>
    /// A plain List, so adding or removing items raises no notification; assign a new list to
    /// refresh bindings.
    /// </summary>
    public List<IdCounterOption> BatchIdCounters
    {
        get { return _batchIdCounters; }
        set { SetProperty(ref _batchIdCounters, value); }
    }

    private string _selectedBatchIdCounter = string.Empty;

    /// <summary>
    /// Not checked against the Name or Value of any entry in BatchIdCounters; any string is stored.
    /// </summary>
    public string SelectedBatchIdCounter
    {
        get { return _selectedBatchIdCounter; }
        set { SetProperty(ref _selectedBatchIdCounter, value); }
    }

    private List<IdCounterOption> _documentIdCounters = [];

    public List<IdCounterOption> DocumentIdCounters
    {
        get { return _documentIdCounters; }
        set { SetProperty(ref _documentIdCounters, value); }
    }

    private string _selectedDocumentIdCounter = string.Empty;

    /// <summary>
    /// Like SelectedBatchIdCounter, this is a string that is not checked against its list.
    /// </summary>
    public string SelectedDocumentIdCounter
    {
        get { return _selectedDocumentIdCounter; }
        set { SetProperty(ref _selectedDocumentIdCounter, value); }
    }

    private string _idCounterUpdateMessage = string.Empty;

    /// <summary>
    /// Set from outside; nothing here clears it when a counter selection changes.
    /// </summary>
    public string IdCounterUpdateMessage
    {
        get { return _idCounterUpdateMessage; }
        set { SetProperty(ref _idCounterUpdateMessage, value); }
    }
}
