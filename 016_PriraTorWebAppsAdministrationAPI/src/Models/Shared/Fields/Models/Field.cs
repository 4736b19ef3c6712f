/*
 * Abstract base for the form field types, holding the settings they share: name and id, disabled,
 * hidden and read-only flags, placeholder, help and header text, PDF viewer options, column
 * settings, and nested validation and visibility settings. Newtonsoft.Json reads and writes a
 * field's concrete subclass through the NJsonSchema inheritance converter, keyed by the "type"
 * property. Because of this, a single Field reference can hold any registered subtype. So can an
 * array of them, as in the grid columns.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Visibility;
using PriraTor.WebApps.Administration.Fields;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

// Each attribute maps a "type" string to a subclass. Most entries use the subclass's TypeId
// constant, so changing a constant changes the value written and read, and stored JSON with the
// old value no longer maps to that subclass. Five entries use inline strings instead.
[Newtonsoft.Json.JsonConverter(typeof(JsonInheritanceConverter), "type")]
[JsonInheritance(CustomField.TypeId, typeof(CustomField))]
[JsonInheritance(DateField.TypeId, typeof(DateField))]
[JsonInheritance(ExistingField.TypeId, typeof(ExistingField))]
[JsonInheritance(GridField.TypeId, typeof(GridField))]
[JsonInheritance(HtmlField.TypeId, typeof(HtmlField))]
[JsonInheritance(IDCounterField.TypeId, typeof(IDCounterField))]
[JsonInheritance(ImageField.TypeId, typeof(ImageField))]
[JsonInheritance(IntegrationBrowseField.TypeId, typeof(IntegrationBrowseField))]
[JsonInheritance(IntegrationFindField.TypeId, typeof(IntegrationFindField))]
[JsonInheritance(IntegrationLookupField.TypeId, typeof(IntegrationLookupField))]
[JsonInheritance(IntegrationSearchField.TypeId, typeof(IntegrationSearchField))]
[JsonInheritance(LookupField.TypeId, typeof(LookupField))]
[JsonInheritance(PaymentField.TypeId, typeof(PaymentField))]
[JsonInheritance(RatingField.TypeId, typeof(RatingField))]
[JsonInheritance(Separator.TypeId, typeof(Separator))]
[JsonInheritance("signature", typeof(SignatureField))]
[JsonInheritance("upload", typeof(UploadField))]
[JsonInheritance("user", typeof(UserField))]
[JsonInheritance(NumericField.TypeId, typeof(NumericField))]
[JsonInheritance(BarcodeScanField.TypeId, typeof(BarcodeScanField))]
[JsonInheritance(ExternalApiField.TypeId, typeof(ExternalApiField))]
[JsonInheritance(AttachmentViewerField.TypeId, typeof(AttachmentViewerField))]
[JsonInheritance("time", typeof(TimeField))]
[JsonInheritance(ClassificationInfoField.TypeId, typeof(ClassificationInfoField))]
[JsonInheritance(LikertField.TypeId, typeof(LikertField))]
[JsonInheritance(LookupGridField.TypeId, typeof(LookupGridField))]
[JsonInheritance(GridSelectionField.TypeId, typeof(GridSelectionField))]
[JsonInheritance("viewer-selector", typeof(ViewerSelectorField))]
public abstract class Field 
{
    public string Name { get; set; }
    public string Id { get; set; }
    
    [Obsolete("To be replaced with metadata configuration for summary views")]
    public bool ShowInSummary { get; set; }

    public bool Disabled { get; set; }
    public bool LabelHidden { get; set; }
    public bool Hidden { get; set; }

    public string InputPlaceholder { get; set; }
    public string CustomCss { get; set; }
    public string SubHeader { get; set; }
    public string HelpText { get; set; }
    public string HelpBubble { get; set; }
    public bool ReuseValue { get; set; }
    public string PdfViewerZoom { get; set; }
    public string PdfSidebar { get; set; }
    public bool HideInfoBanner { get; set; }
    public bool ReadOnly { get; set; }
    public FieldColumnSettings FieldColumnSettings { get; set; }
    // Both settings objects start as fresh instances, so a newly built field has an empty rule
    // list and default visibility settings instead of null. JSON that explicitly sets either one
    // to null still replaces it.
    public FieldValidationSettingsModel FieldValidationSettings { get; set; } = new FieldValidationSettingsModel();
    public FieldVisibilitySettingsModel FieldVisibilitySettings { get; set; } = new FieldVisibilitySettingsModel();
}
