/*
 * Defines the abstract Field that the form field classes derive from: shared label, display, help,
 * reuse and read-only settings, and three settings objects for column layout per screen size,
 * validation rules and visibility rules. The helper classes here are plain holders. Each settings
 * object and rule list starts non-null on a new instance, so callers can add to it directly.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Validation.Fields;
using PriraTor.WebApps.Administration.Visibility.Fields;

namespace PriraTor.WebApps.Administration.Fields
{
    /// <summary>
    /// XmlSerializer throws when it meets a Field subtype that is not listed here behind a
    /// Field-typed reference, so every new field class stored this way must be added to the list.
    /// </summary>
    [XmlInclude(typeof(CustomField))]
    [XmlInclude(typeof(ExistingField))]
    [XmlInclude(typeof(LookupField))]
    [XmlInclude(typeof(MoveFileToField))]
    [XmlInclude(typeof(GridField))]
    [XmlInclude(typeof(LookupGridField))]
    [XmlInclude(typeof(ImageField))]
    [XmlInclude(typeof(UploadField))]
    [XmlInclude(typeof(UserInfoField))]
    [XmlInclude(typeof(IDCounterField))]
    [XmlInclude(typeof(Integration.BrowseField))]
    [XmlInclude(typeof(Integration.ConnectorSearchField))]
    [XmlInclude(typeof(Integration.ConnectorLookupField))]
    [XmlInclude(typeof(Integration.IntegrationFindField))]
    [XmlInclude(typeof(PageSeperator))]
    [XmlInclude(typeof(SignatureField))]
    [XmlInclude(typeof(HtmlField))]
    [XmlInclude(typeof(DateField))]
    [XmlInclude(typeof(PaymentField))]
    [XmlInclude(typeof(NumericField))]
    [XmlInclude(typeof(AttachmentViewerField))]
    [XmlInclude(typeof(BarcodeScanField))]
    [XmlInclude(typeof(ExternalApiField))]
    [XmlInclude(typeof(TimeField))]
    [XmlInclude(typeof(RatingField))]
    [XmlInclude(typeof(LikertField))]
    [XmlInclude(typeof(GridSelectionField))]
    [XmlInclude(typeof(ViewerSelectorField))]
    [XmlInclude(typeof(ClassificationInfoField))]
    public abstract class Field
    {
        /// <summary>
        /// Virtual so a subtype can change how its name is read or stored.
        /// </summary>
        public virtual string FieldName { get; set; }
        public bool Disabled { get; set; } = false;
        public bool LabelHidden { get; set; } = false;
        public bool Hidden { get; set; } = false;
        public string DisplayName { get; set; }
        public bool ShowInSummary { get; set; }
        public string InputPlaceholder { get; set; }
        public string CustomCss { get; set; }
        public string SubHeader { get; set; }
        public string HelpText { get; set; }
        public string HelpBubble { get; set; }
        public bool ReuseValue { get; set; }
        public bool ReadOnly { get; set; }

        public FieldColumnSettings FieldColumnSettings { get; set; } = new FieldColumnSettings();

        public FieldValidationSettings FieldValidationSettings { get; set; } = new FieldValidationSettings();

        public FieldVisibilitySettings FieldVisibilitySettings { get; set; } = new FieldVisibilitySettings();
    }

    public class FieldColumnSettings
    {
        /// <summary>
        /// Only DefaultSettings starts enabled. The extra small to extra large sets take
        /// ColumnSettings' own defaults, disabled with zero span and offset.
        /// </summary>
        public ColumnSettings DefaultSettings { get; set; } = new ColumnSettings
        {
            Enabled = true, ForceNewRowAfterField = false, ColumnSpan = 0, ColumnSpanOffset = 0
        };

        public ColumnSettings ExtraSmallFieldColumnSettings { get; set; } = new ColumnSettings();

        public ColumnSettings SmallFieldColumnSettings { get; set; } = new ColumnSettings();

        public ColumnSettings MediumFieldColumnSettings { get; set; } = new ColumnSettings();

        public ColumnSettings LargeFieldColumnSettings { get; set; } = new ColumnSettings();

        public ColumnSettings ExtraLargeFieldColumnSettings { get; set; } = new ColumnSettings();
    }

    public class ColumnSettings
    {
        public bool Enabled { get; set; } = false;
        public bool ForceNewRowAfterField { get; set; } = false;
        /// <summary>
        /// Span and offset are plain integers with no range check here.
        /// </summary>
        public int ColumnSpan { get; set; } = 0;
        public int ColumnSpanOffset { get; set; } = 0;
    }

    public class FieldValidationSettings
    {
        // Whether the rules run as soon as the field loads (administration API, 016; web app, 089).
        public bool RunValidationOnLoad { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, as the visibility rules do.
        /// </summary>
        public List<FieldValidation> Rules { get; set; } = new List<FieldValidation>();
    }

    public class FieldVisibilitySettings
    {
        public bool SubmitHiddenFieldValue { get; set; }
        public List<FieldVisibility> Rules { get; set; } = new List<FieldVisibility>();
    }
}
