// Written for the build: the browser models of the field types VueHelper.For maps (each made from its 015 field,
// with that field's settings under the names the renderer reads), and the members the form and indexing handlers
// set on them (upload and attachment-viewer session data, existing values, defaults).
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Fields.Integration;
using PriraTor.WebApps.Administration.Fields.LookupGrid;

namespace PriraTor.WebApps.Web.Models.Shared.Fields.Vue;

/// <summary>
/// Under DataContract, only members marked DataMember are serialized, each under the name given in
/// its attribute.
/// </summary>
[DataContract]
internal class VueLookupFieldModel : VueFieldModel
{
    /// <summary>
    /// A getter-only override, so the type tag is fixed per subclass and cannot be changed after
    /// construction.
    /// </summary>
    [DataMember(Name = "type")] public override string Type { get; } = "lookup";

    public VueLookupFieldModel(LookupField field) : base(field)
    {
        // The field's type enum is sent as its name string through ToString, not as its number.
        LookupType = field.FieldType.ToString();
        DefaultValue = field.DefaultValue;
        DisplayInline = field.DisplayInline;
        InlineColumns = field.InlineColumns;
        AutoRefresh = field.AutoRefresh;
        AutoComplete = field.AutoComplete;
        RequireResults = field.RequireResults;
        NoResultsValues = field.NoResultsValues;
        SelectedColumns = field.SelectedColumns;
        AllowValueEdit = field.AllowValueEdit;
        PrefixSymbol = field.PrefixSymbol;
        SuffixSymbol = field.SuffixSymbol;
        SearchingPrompt = field.SearchingPrompt;
        ClearSearchOnSelect = field.ClearSearchOnSelect;
        ModalSize = field.ModalSize;
        Delimiter = field.Delimiter;
        ExcludeExistingValueOnRefresh = field.ExcludeExistingValueOnRefresh;
    }

    [DataMember(Name = "lookupType")] public string LookupType { get; set; }
    [DataMember(Name = "defaultValue")] public string DefaultValue { get; set; }
    /// <summary>
    /// The only lookup member the constructor leaves unset, so it stays null until a handler fills
    /// it.
    /// </summary>
    [DataMember(Name = "existingValue")] public string ExistingValue { get; set; }
    [DataMember(Name = "displayInline")] public bool DisplayInline { get; set; }
    [DataMember(Name = "inlineColumns")] public int InlineColumns { get; set; }
    [DataMember(Name = "autoRefresh")] public bool AutoRefresh { get; set; }
    [DataMember(Name = "autoComplete")] public bool AutoComplete { get; set; }
    [DataMember(Name = "requireResults")] public bool RequireResults { get; set; }
    [DataMember(Name = "noResultsValues")] public string NoResultsValues { get; set; }
    [DataMember(Name = "selectedColumns")] public string SelectedColumns { get; set; }
    [DataMember(Name = "allowValueEdit")] public bool AllowValueEdit { get; set; }
    [DataMember(Name = "prefixSymbol")] public string PrefixSymbol { get; set; }
    [DataMember(Name = "suffixSymbol")] public string SuffixSymbol { get; set; }
    [DataMember(Name = "searchingPrompt")] public string SearchingPrompt { get; set; }
    [DataMember(Name = "clearSearchOnSelect")] public bool ClearSearchOnSelect { get; set; }
    [DataMember(Name = "modalSize")] public string ModalSize { get; set; }
    [DataMember(Name = "delimiter")] public string Delimiter { get; set; }
    [DataMember(Name = "excludeExistingValueOnRefresh")] public bool ExcludeExistingValueOnRefresh { get; set; }
}

[DataContract]
internal class VueNumericFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "numeric";

    public VueNumericFieldModel(NumericField field) : base(field)
    {
        // The field's FieldValue is exposed under the name values. The same holds in the time and
        // barcode-scan models.
        Values = field.FieldValue;
        DefaultValue = field.DefaultValue;
        PrefixSymbol = field.PrefixSymbol;
        SuffixSymbol = field.SuffixSymbol;
        AutomaticDecimalPlaces = field.AutomaticDecimalPlaces;
    }

    [DataMember(Name = "values")] public string Values { get; set; }
    [DataMember(Name = "defaultValue")] public string DefaultValue { get; set; }
    [DataMember(Name = "prefixSymbol")] public string PrefixSymbol { get; set; }
    [DataMember(Name = "suffixSymbol")] public string SuffixSymbol { get; set; }
    [DataMember(Name = "automaticDecimalPlaces")] public bool AutomaticDecimalPlaces { get; set; }
}

[DataContract]
internal class VueTimeFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "time";

    /// <summary>
    /// Copies only the format settings and the current value. Whether the time is 24-hour and
    /// whether it shows seconds are decided from the field here.
    /// </summary>
    public VueTimeFieldModel(TimeField field) : base(field)
    {
        Values = field.FieldValue;
        Is24HourFormat = field.Is24HourFormat;
        ShowSeconds = field.ShowSeconds;
    }

    [DataMember(Name = "values")] public string Values { get; set; }
    [DataMember(Name = "is24HourFormat")] public bool Is24HourFormat { get; set; }
    [DataMember(Name = "showSeconds")] public bool ShowSeconds { get; set; }
}

[DataContract]
internal class VueBarcodeScanFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "barcodeScan";

    public VueBarcodeScanFieldModel(BarcodeScanField field) : base(field)
    {
        Values = field.FieldValue;
    }

    [DataMember(Name = "values")] public string Values { get; set; }
}

[DataContract]
internal class VueUserInfoFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "userInfo";

    /// <summary>
    /// InfoType, AlwaysUpdate and UserSearchMode come from the field, while Value starts null until
    /// it is set for an item.
    /// </summary>
    public VueUserInfoFieldModel(UserInfoField field) : base(field)
    {
        InfoType = field.InfoType;
        AlwaysUpdate = field.AlwaysUpdate;
        UserSearchMode = field.UserSearchMode;
    }

    [DataMember(Name = "infoType")] public string InfoType { get; set; }
    [DataMember(Name = "alwaysUpdate")] public bool AlwaysUpdate { get; set; }
    [DataMember(Name = "userSearchMode")] public bool UserSearchMode { get; set; }

    /// <summary>The value stored for the item (ApplyMetadata sets it).</summary>
    [DataMember(Name = "value")] public string Value { get; set; }
}

[DataContract]
internal class VueUploadFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "upload";

    /// <summary>
    /// Copies only the field's limits and options. The session members below stay at their
    /// defaults, Guid.Empty and null, until a handler sets them.
    /// </summary>
    public VueUploadFieldModel(UploadField field) : base(field)
    {
        Multiple = field.Multiple;
        AllowedFileTypes = field.AllowedFileTypes;
        MaxFileSize = field.MaxFileSize;
        ShowViewer = field.ShowViewer;
    }

    [DataMember(Name = "multiple")] public bool Multiple { get; set; }
    [DataMember(Name = "allowedFileTypes")] public string AllowedFileTypes { get; set; }
    /// <summary>
    /// A plain int with no unit fixed here; it is copied as the field holds it.
    /// </summary>
    [DataMember(Name = "maxFileSize")] public int MaxFileSize { get; set; }
    [DataMember(Name = "showViewer")] public bool ShowViewer { get; set; }

    // Set by the form handlers for the open session.
    [DataMember(Name = "sessionId")] public Guid SessionId { get; set; }
    /// <summary>
    /// The three URLs are null until a handler sets them for the session.
    /// </summary>
    [DataMember(Name = "uploadFileUrl")] public string UploadFileUrl { get; set; }
    [DataMember(Name = "downloadUrl")] public string DownloadUrl { get; set; }
    [DataMember(Name = "deleteUrl")] public string DeleteUrl { get; set; }

    /// <summary>Files already uploaded to the session (by attachment id); the handlers fill in name and length.</summary>
    [DataMember(Name = "files")] public List<VueUploadFileModel>? Files { get; set; }
}

/// <summary>
/// One entry per file already uploaded. Id is plain text, Name may be null, and Length defaults to
/// 0 when unset.
/// </summary>
[DataContract]
internal class VueUploadFileModel
{
    [DataMember(Name = "id")] public string Id { get; set; }
    [DataMember(Name = "name")] public string? Name { get; set; }
    [DataMember(Name = "length")] public long Length { get; set; }
}

[DataContract]
internal class VueAttachmentViewerFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "attachmentViewer";

    /// <summary>
    /// Only the viewer display options come from the field. SessionId and Attachments are filled in
    /// later.
    /// </summary>
    public VueAttachmentViewerFieldModel(AttachmentViewerField field) : base(field)
    {
        PdfViewerZoom = field.PdfViewerZoom;
        PdfSidebar = field.PdfSidebar;
        HideInfoBanner = field.HideInfoBanner;
    }

    [DataMember(Name = "pdfViewerZoom")] public string PdfViewerZoom { get; set; }
    [DataMember(Name = "pdfSidebar")] public string PdfSidebar { get; set; }
    [DataMember(Name = "hideInfoBanner")] public bool HideInfoBanner { get; set; }

    // Set by the form handlers for the open session.
    [DataMember(Name = "sessionId")] public Guid SessionId { get; set; }
    /// <summary>
    /// Starts as an empty array, so the browser receives [] instead of null when no attachments are
    /// set.
    /// </summary>
    [DataMember(Name = "attachments")] public SessionAttachment[] Attachments { get; set; } = [];
}

[DataContract]
internal class VueIntegrationLookupFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "integrationLookup";

    /// <summary>
    /// Like the other models, passes the field to the base constructor first and then copies its
    /// own settings.
    /// </summary>
    public VueIntegrationLookupFieldModel(ConnectorLookupField field) : base(field)
    {
        ConnectorSource = field.ConnectorSource;
        // This is ConnectorLookupField.Type, the field's own enum, sent as a string. It is
        // unrelated to the model's Type tag, which stays integrationLookup.
        LookupType = field.Type.ToString();
        IntegrationAction = field.IntegrationAction;
    }

    /// <summary>
    /// Null when the field names no connector source.
    /// </summary>
    [DataMember(Name = "connectorSource")] public Guid? ConnectorSource { get; set; }
    [DataMember(Name = "lookupType")] public string LookupType { get; set; }
    [DataMember(Name = "integrationAction")] public string IntegrationAction { get; set; }

    /// <summary>The stored connector value (ApplyMetadata sets it when the item holds one).</summary>
    [DataMember(Name = "existingValue")] public VueIntegrationLookupExistingFieldModel? ExistingValue { get; set; }
}

[DataContract]
internal class VueLookupGridFieldModel : VueFieldModel
{
    [DataMember(Name = "type")] public override string Type { get; } = "lookupGrid";

    /// <summary>
    /// GridPosition, GridDisplay and ImportSource keep the field's own types. This differs from
    /// LookupType in the lookup models, which is turned into a string.
    /// </summary>
    public VueLookupGridFieldModel(LookupGridField field) : base(field)
    {
        GridPosition = field.GridPosition;
        GridDisplay = field.GridDisplay;
        ImportSource = field.ImportSource;
    }

    [DataMember(Name = "gridPosition")] public GridPosition GridPosition { get; set; }
    [DataMember(Name = "gridDisplay")] public GridDisplay GridDisplay { get; set; }
    [DataMember(Name = "importSource")] public LookupGridImportSource ImportSource { get; set; }
}
