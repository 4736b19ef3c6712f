namespace PriraTor.WebApps.Administration.Fields
{
    /// <summary>
    /// Members have no explicit values, so inserting or reordering them changes the numbers of
    /// those that follow.
    /// </summary>
    public enum FieldTypes
    {
        TextBox,
        DropDown,
        RadioButtons,
        CheckBoxes,
        MultiSelect,
        TextArea,
        Date,
        DateTime,
        DatabaseLookup,
        ExistingFromXML,
        MoveFileTo,
        GridView,
        Image,
        Upload,
        UserInfo,
        IDCounter,
        Browse,
        ConnectorSearch,
        ConnectorLookupDropDown,
        Signature,
        Find,
        HtmlHelp,
        Payment,
        Numeric,
        BarcodeScan,
        ExternalApi, 
        AttachmentViewer, 
        Time,
        Note,
        // Field kinds the administration API's field converters (016) set, and the names they
        // give two of the kinds above.
        GridSelectionField,
        Likert,
        Rating,
        ViewerSelector,
        CLASSIFICATION,
        DATE = Date,
        EXTERNAL = ExternalApi
    }
}
