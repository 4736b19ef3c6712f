namespace PriraTor.WebApps.Administration.Fields;

/// <summary>
/// The names the web app's pages (089) and its field views (090) give the field kinds above. A decimal or currency field
/// is a numeric one (its decimals and symbol are settings), an e-mail, URL, formatted or read-only text a text box (its
/// format a validation rule, read-only a setting), a memo a text area, and the lookup presentations (text, value,
/// drop-down, radio group, type-ahead, multi-select) a lookup's LookupType. They are kept off the enum: an alias there
/// can be the name that ToString and the web app's StringEnumConverter write for a kind.
/// </summary>
public static class FieldTypesNames
{
    extension(FieldTypes)
    {
        public static FieldTypes CustomDateField => FieldTypes.Date;
        public static FieldTypes SystemDate => FieldTypes.Date;
        public static FieldTypes Lookup => FieldTypes.DatabaseLookup;
        public static FieldTypes Grid => FieldTypes.GridView;
        public static FieldTypes TableGrid => FieldTypes.LookupGrid;
        public static FieldTypes GridSelection => FieldTypes.GridSelectionField;
        public static FieldTypes ClassificationInfo => FieldTypes.CLASSIFICATION;
        public static FieldTypes HTML => FieldTypes.HtmlHelp;
        public static FieldTypes ImageField => FieldTypes.Image;
        public static FieldTypes AttachmentField => FieldTypes.Upload;
        public static FieldTypes UserInfoField => FieldTypes.UserInfo;
        public static FieldTypes IDCounterField => FieldTypes.IDCounter;
        public static FieldTypes GridField => FieldTypes.GridView;
        public static FieldTypes TextField => FieldTypes.TextBox;
        public static FieldTypes TextAreaField => FieldTypes.TextArea;
        public static FieldTypes NumberField => FieldTypes.Numeric;
        public static FieldTypes Number => FieldTypes.Numeric;
        public static FieldTypes DecimalField => FieldTypes.Numeric;
        public static FieldTypes CurrencyField => FieldTypes.Numeric;
        public static FieldTypes UrlField => FieldTypes.TextBox;
        public static FieldTypes EmailField => FieldTypes.TextBox;
        public static FieldTypes FormattedText => FieldTypes.TextBox;
        public static FieldTypes ReadOnlyText => FieldTypes.TextBox;
        public static FieldTypes Memo => FieldTypes.TextArea;
        public static FieldTypes RadioGroup => FieldTypes.RadioButtons;
        public static FieldTypes DateField => FieldTypes.Date;
        public static FieldTypes FileMove => FieldTypes.MoveFileTo;
        public static FieldTypes LookupField => FieldTypes.DatabaseLookup;
        public static FieldTypes LookupText => FieldTypes.DatabaseLookup;
        public static FieldTypes LookupValue => FieldTypes.DatabaseLookup;
        public static FieldTypes LookupDropDown => FieldTypes.DatabaseLookup;
        public static FieldTypes LookupDropdown => FieldTypes.DatabaseLookup;
        public static FieldTypes LookupRadioButton => FieldTypes.DatabaseLookup;
        public static FieldTypes LookupRadioGrp => FieldTypes.DatabaseLookup;
        public static FieldTypes TypeAhead => FieldTypes.DatabaseLookup;
        public static FieldTypes MultiselectLookup => FieldTypes.DatabaseLookup;
        public static FieldTypes IntegrationFindField => FieldTypes.Find;
        public static FieldTypes IntegrationLookup => FieldTypes.ConnectorLookupDropDown;
    }
}
