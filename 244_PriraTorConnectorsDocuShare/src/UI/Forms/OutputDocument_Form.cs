/*
 * Output-step dialog that collects a target collection, the standard document properties and up to
 * three configured custom properties, then stores a local file on the server. The constructor
 * builds one row per field, adding a custom row only for a configured field that has a name, and
 * fills values from the reuse flags in OutputFormSettings. Save validates the input and calls
 * CreateFile or ReplaceFile. Only after a successful save does it write the reuse state back into
 * the same settings object and close with OK. With AutoSaveDocument set, Save runs as soon as the
 * form is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PriraTor.Connectors.DocuShare.Common;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.DocuShare.UI.Controls;
using PriraTor.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.UI.Forms;

/// <summary>
/// The output step's form: the user picks the collection and enters the document's properties
/// (each can be kept for the next run through its "reuse" box); OK stores the document, as a new
/// version of update_handle when the user chose to update it, else as a new document of the
/// configured object type. DocumentPath is then the stored document's handle.
/// </summary>
public class OutputDocument_Form : Form
{
    private readonly ILogger _logger;
    private readonly IWebClient _client;
    private readonly IDocumentCombiner _combiner;
    private readonly OutputDocumentOptions _options;
    /// <summary>
    /// StoreReusedValues writes into this object, so after a successful save the caller's settings
    /// hold the kept values.
    /// </summary>
    private readonly OutputFormSettings _settings;
    private readonly string _documentPath;
    private readonly bool _updateExisting;
    /// <summary>
    /// Used only when _updateExisting is true.
    /// </summary>
    private readonly string _updateHandle;

    /// <summary>
    /// Read-only, so its text changes only through the browse button or the stored value; it has
    /// the form "handle || title".
    /// </summary>
    private readonly TextBox _collection = new() { ReadOnly = true, Width = 300 };
    private readonly TextBox _title = new() { Width = 300 };
    private readonly TextBox _summary = new() { Width = 300 };
    private readonly TextBox _description = new() { Width = 300 };
    private readonly TextBox _keywords = new() { Width = 300 };
    private readonly TextBox _author = new() { Width = 300 };
    private readonly CheckBox _reuseCollection = new() { Text = "Reuse" };
    private readonly CheckBox _reuseTitle = new() { Text = "Reuse" };
    private readonly CheckBox _reuseSummary = new() { Text = "Reuse" };
    private readonly CheckBox _reuseDescription = new() { Text = "Reuse" };
    private readonly CheckBox _reuseKeywords = new() { Text = "Reuse" };
    private readonly CheckBox _reuseAuthor = new() { Text = "Reuse" };
    /// <summary>
    /// Entries are added in CustomField1 to CustomField3 order, skipping unconfigured fields.
    /// LoadReusedValues and StoreReusedValues pair them with the stored values by position.
    /// </summary>
    private readonly List<(OutputFieldOptions Options, CustomProperty Control, CheckBox Reuse)> _customs = new();

    public OutputDocument_Form(ILogger logger, IWebClient client, IDocumentCombiner combiner, OutputDocumentOptions options, OutputFormSettings settings,
                               string document_path, bool update_existing, string update_handle)
    {
        _logger = logger;
        _client = client;
        _combiner = combiner;
        _options = options;
        _settings = settings;
        _documentPath = document_path;
        _updateExisting = update_existing;
        _updateHandle = update_handle;

        // The caption shows which call Save will make: ReplaceFile or CreateFile.
        Text = _updateExisting ? "Save new version to DocuShare" : "Save document to DocuShare";
        Width = 520;
        Height = 480;
        StartPosition = FormStartPosition.CenterParent;

        // Three columns: caption, value cell and reuse box. AddRow adds them in that order, so
        // each call fills one row.
        var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, AutoScroll = true };
        var browse = new Button { Text = "...", Width = 30 };
        browse.Click += (_, _) => BrowseCollection();
        // Only the collection row gets the extra browse button.
        AddRow(layout, "Collection", _collection, _reuseCollection, browse);
        AddRow(layout, "Title", _title, _reuseTitle);
        AddRow(layout, "Summary", _summary, _reuseSummary);
        AddRow(layout, "Description", _description, _reuseDescription);
        AddRow(layout, "Keywords", _keywords, _reuseKeywords);
        AddRow(layout, "Author", _author, _reuseAuthor);

        // There are always three slots; a null slot, or one with no FieldName, gets no row.
        var custom_fields = new[] { options.CustomField1, options.CustomField2, options.CustomField3 };
        for (int i = 0; i < custom_fields.Length; i++)
        {
            OutputFieldOptions field = custom_fields[i];
            if (field == null || string.IsNullOrEmpty(field.FieldName))
                continue;
            var control = new CustomProperty { PropertyType = field.FieldType, DefaultValues = field.DefaultValues, Mandatory = field.Mandatory, MaxLength = field.MaxLength, Width = 300 };
            var reuse = new CheckBox { Text = "Reuse" };
            _customs.Add((field, control, reuse));
            AddRow(layout, field.FieldName, control, reuse);
        }

        // Runs after the custom rows exist, because it fills them by position.
        LoadReusedValues();

        var ok = new Button { Text = "OK", Dock = DockStyle.Right };
        ok.Click += (_, _) => Save();
        var cancel = new Button { Text = "Cancel", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
        var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
        buttons.Controls.Add(ok);
        buttons.Controls.Add(cancel);
        Controls.Add(layout);
        Controls.Add(buttons);
        AcceptButton = ok;
        CancelButton = cancel;

        // With automatic save the stored values are used as they are, without waiting for the user.
        if (_options.AutoSaveDocument)
            Shown += (_, _) => Save();
    }

    /// <summary>The stored document's handle, set when the form closes with OK.</summary>
    public string DocumentPath { get; private set; }

    private static void AddRow(TableLayoutPanel layout, string caption, Control value, CheckBox reuse, Control extra = null)
    {
        // Exactly three controls per call keep the three-column flow aligned; an extra control
        // shares the value's cell instead of taking a column of its own.
        layout.Controls.Add(new Label { Text = caption, AutoSize = true });
        var cell = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
        cell.Controls.Add(value);
        if (extra != null)
            cell.Controls.Add(extra);
        layout.Controls.Add(cell);
        layout.Controls.Add(reuse);
    }

    private void LoadReusedValues()
    {
        // The configured default collection is used until the user keeps another one.
        _collection.Text = _settings.ReuseDocushareCollection ? _settings.DocushareCollection : _options.DefaultCollection;
        _reuseCollection.Checked = _settings.ReuseDocushareCollection;
        LoadReused(_title, _reuseTitle, _settings.ReuseDocushareTitle, _settings.DocushareTitle);
        LoadReused(_summary, _reuseSummary, _settings.ReuseDocushareSummary, _settings.DocushareSummary);
        LoadReused(_description, _reuseDescription, _settings.ReuseDocushareDescription, _settings.DocushareDescription);
        LoadReused(_keywords, _reuseKeywords, _settings.ReuseDocushareKeywords, _settings.DocushareKeywords);
        LoadReused(_author, _reuseAuthor, _settings.ReuseDocushareAuthor, _settings.DocushareAuthor);

        (bool Reuse, string Value)[] stored =
        [
            (_settings.ReuseDocushareCustomField1, _settings.DocushareCustomValue1),
            (_settings.ReuseDocushareCustomField2, _settings.DocushareCustomValue2),
            (_settings.ReuseDocushareCustomField3, _settings.DocushareCustomValue3),
        ];
        // Bounded by both counts, so when fewer fields are configured the later stored values go
        // unused.
        for (int i = 0; i < _customs.Count && i < stored.Length; i++)
        {
            _customs[i].Reuse.Checked = stored[i].Reuse;
            // A reused null value leaves the control at its defaults.
            if (stored[i].Reuse && stored[i].Value != null)
                _customs[i].Control.SetValue(stored[i].Value);
        }
    }

    private static void LoadReused(TextBox box, CheckBox reuse, bool reused, string value)
    {
        reuse.Checked = reused;
        // Without reuse the box keeps its empty starting text; a reused null becomes "".
        if (reused)
            box.Text = value ?? "";
    }

    private void BrowseCollection()
    {
        // The browse form may select or create a collection and returns only the selected object.
        var browse_options = new BrowseCollectionsParams
        {
            FormCaption = "Choose a collection",
            CanSelectCollections = true,
            CanCreateCollections = true,
            SearchFormReturnType = SearchFormReturnType.SelectedObjectOnly
        };
        using var form = new BrowseCollections_Form(_logger, _client, browse_options);
        // A cancelled browse, or OK with no selection, keeps the current text.
        if (form.ShowDialog(this) == DialogResult.OK && form.SelectedItem != null)
            _collection.Text = form.SelectedItem.Handle + " || " + form.SelectedItem.Title;
    }

    /// <summary>The handle part of "handle || title".</summary>
    private static string HandleOf(string collection_value)
        => (collection_value ?? "").Split(["||"], StringSplitOptions.None)[0].Trim();

    private void Save()
    {
        string error_message = null;
        // Custom fields are checked first, in row order; the first invalid one is reported and
        // nothing is stored.
        foreach (var custom in _customs)
        {
            // IsValid fills error_message through ref, and the message box shows it.
            if (!custom.Control.IsValid(ref error_message))
            {
                MessageBox.Show(this, $"{custom.Options.FieldName}: {error_message}", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
        }

        // Takes the text before "||": "123 || Reports" gives "123". Text without "||" is used
        // whole, trimmed.
        string collection_handle = HandleOf(_collection.Text);
        // A collection is required only for a new document; an update writes to _updateHandle and
        // ignores the collection.
        if (!_updateExisting && string.IsNullOrEmpty(collection_handle))
        {
            MessageBox.Show(this, "A collection is required", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // The standard values go as typed, untrimmed and possibly empty. Each custom row adds its
        // value under its FieldName and FieldType.
        var create_options = new CreateDocumentOptions
        {
            Title = _title.Text,
            Summary = _summary.Text,
            Description = _description.Text,
            Keywords = _keywords.Text,
            Author = _author.Text,
            CustomProperties = _customs.Select(c => new CustomPropertyValue { PropertyName = c.Options.FieldName, PropertyType = c.Options.FieldType, PropertyValue = c.Control.GetValue() }).ToArray()
        };

        ClientResult<string> result = _updateExisting
            ? _client.ReplaceFile(_combiner, _updateHandle, _documentPath, create_options)
            : _client.CreateFile(collection_handle, _documentPath, _options.ObjectType, create_options);
        // On failure the form stays open with every value intact, so the user can retry, and the
        // reuse settings are left untouched.
        if (!result.Success)
        {
            _logger.LogWarning("Saving the document failed: " + result.ErrorMessage);
            MessageBox.Show(this, result.ErrorMessage, "Unable to save document", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        // Reuse state is stored only after a successful save, never after a failed or cancelled
        // one.
        StoreReusedValues();
        // For an update, the handle already known is returned rather than result.Value.
        DocumentPath = _updateExisting ? _updateHandle : result.Value;
        DialogResult = DialogResult.OK;
        Close();
    }

    /// <summary>Keeps each value whose reuse box is ticked; the others are cleared.</summary>
    private void StoreReusedValues()
    {
        // Each flag and its value are written together, so the next LoadReusedValues sees a
        // matching pair.
        _settings.ReuseDocushareCollection = _reuseCollection.Checked;
        _settings.DocushareCollection = _reuseCollection.Checked ? _collection.Text : "";
        _settings.ReuseDocushareTitle = _reuseTitle.Checked;
        _settings.DocushareTitle = _reuseTitle.Checked ? _title.Text : "";
        _settings.ReuseDocushareSummary = _reuseSummary.Checked;
        _settings.DocushareSummary = _reuseSummary.Checked ? _summary.Text : "";
        _settings.ReuseDocushareDescription = _reuseDescription.Checked;
        _settings.DocushareDescription = _reuseDescription.Checked ? _description.Text : "";
        _settings.ReuseDocushareKeywords = _reuseKeywords.Checked;
        _settings.DocushareKeywords = _reuseKeywords.Checked ? _keywords.Text : "";
        _settings.ReuseDocushareAuthor = _reuseAuthor.Checked;
        _settings.DocushareAuthor = _reuseAuthor.Checked ? _author.Text : "";

        // Written by position: _customs[0] goes to slot 1 whatever field it came from, and slots
        // with no row keep their previous stored values.
        if (_customs.Count > 0)
        {
            _settings.ReuseDocushareCustomField1 = _customs[0].Reuse.Checked;
            _settings.DocushareCustomValue1 = _customs[0].Reuse.Checked ? _customs[0].Control.GetValue() : "";
        }
        if (_customs.Count > 1)
        {
            _settings.ReuseDocushareCustomField2 = _customs[1].Reuse.Checked;
            _settings.DocushareCustomValue2 = _customs[1].Reuse.Checked ? _customs[1].Control.GetValue() : "";
        }
        if (_customs.Count > 2)
        {
            _settings.ReuseDocushareCustomField3 = _customs[2].Reuse.Checked;
            _settings.DocushareCustomValue3 = _customs[2].Reuse.Checked ? _customs[2].Control.GetValue() : "";
        }
    }
}
