// The connection-profile setting model of the server's web layer (namespace PriraTor.Server.Web.ConnectionProfiles,
// which the shipped files use and do not hold); written from its callers (ConnectionSettingMapper and the
// connection settings providers): one editable setting as the web UI shows it.

namespace PriraTor.Server.Web.ConnectionProfiles;

public class ConnectionSetting
{
    public string Id { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string ParentId { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string Tooltip { get; set; } = string.Empty;
    public bool Enabled { get; set; }
    public bool Visible { get; set; }
    public string Value { get; set; } = string.Empty;
    public string DefaultValue { get; set; } = string.Empty;
    public string CheckedValue { get; set; } = string.Empty;
    public string UncheckedValue { get; set; } = string.Empty;
    public string[] LookupValues { get; set; } = [];
    public SettingEditors SettingEditor { get; set; }
    public TextBoxValidations TextBoxValidation { get; set; }
    public SettingEditModes EditMode { get; set; }
    public BrowseButtonTypes BrowseButtonType { get; set; }
}

public enum SettingEditors
{
    None,
    String,
    Text,
    MultiLineString,
    CheckBox,
    ComboBox,
}

public enum SettingEditModes
{
    Editable,
    Password,
}

public enum BrowseButtonTypes
{
    None,
    MakeFilePath,
    MakeFolderPath,
}

public enum TextBoxValidations
{
    None,
    Integer,
    IntegerPositive,
    Decimal,
    DecimalPositive,
}
