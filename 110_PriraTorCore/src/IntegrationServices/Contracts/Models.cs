// The integration services' API model (namespaces PriraTor.IntegrationServices.Contracts.V1.Models[.Types], which the
// shipped files use and do not hold); written from its callers (the setting and field mappers, the upload commands and
// IntegrationUtils). The same shapes cross to the upload command process as JSON.
using PriraTor.IntegrationServices.Contracts.V1.Models.Types;

namespace PriraTor.IntegrationServices.Contracts.V1.Models.Types
{
    public enum SettingEditors
    {
        TextBox,
        Password,
        ComboBox,
        CheckBox,
    }

    public enum TextBoxValidations
    {
        None,
        IntegerValidation,
        DecimalValidation,
        PositiveIntegerValidation,
        PositiveDecimalValidation,
    }
}

namespace PriraTor.IntegrationServices.Contracts.V1.Models
{
    /// <summary>
    /// One setting of an integration, with its editor and its value.
    /// </summary>
    public class Setting
    {
        public string Id { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        public string Tooltip { get; set; } = string.Empty;
        public SettingEditors SettingEditor { get; set; }
        public TextBoxValidations TextBoxValidation { get; set; }
        public IEnumerable<string> LookupValues { get; set; } = [];
        public string CheckedValue { get; set; } = string.Empty;
        public string UncheckedValue { get; set; } = string.Empty;
        public string DefaultValue { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// A setting's value alone, as a caller sends it back.
    /// </summary>
    public class SettingValue
    {
        public string Id { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// A field of the target system that an upload fills.
    /// </summary>
    public class UploadField
    {
        public string FieldName { get; set; } = string.Empty;
        public IEnumerable<string> FieldTypes { get; set; } = [];
        public string SelectedType { get; set; } = string.Empty;
        public bool IsIgnored { get; set; }
        public int SystemMaxLength { get; set; }
        public bool SystemMandatory { get; set; }
        public bool Mandatory { get; set; }
        public int MaxLength { get; set; }
        public string Value { get; set; } = string.Empty;
        public bool DefaultToStaticValue { get; set; }
        public bool IsUserCustom { get; set; }
        public string StaticValueDefault { get; set; } = string.Empty;
        public bool UserMandatoryDefault { get; set; }
        public int UserMaxLengthDefault { get; set; }
    }

    /// <summary>
    /// A reference to an uploaded document, as the target system names it.
    /// </summary>
    public class DocumentReference
    {
        public string Name { get; set; } = string.Empty;
        public string Value { get; set; } = string.Empty;
    }
}
