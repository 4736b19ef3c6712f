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
        // Kinds the web app's pages name (089): a lookup grid, a lookup answered by a search, and the
        // metadata data types its page metadata definitions list.
        LookupGrid,
        LookupSearch,
        CHARACTER,
        TEXT,
        PICK,
        LOOKUP,
        YESNO,
        MULTIVALUE,
        PICKLIST,
        MULTIVALUE_LOOKUP,
        DATE = Date,
        EXTERNAL = ExternalApi,
        // The web app's (089) names for kinds above.
        Text = TextBox,
        Radio = RadioButtons,
        CustomDateField = Date,
        SystemDate = Date,
        NUMERIC = Numeric,
        Lookup = DatabaseLookup,
        Grid = GridView,
        TableGrid = LookupGrid,
        IdCounter = IDCounter,
        IDField = IDCounter,
        PaymentField = Payment,
        IntegrationFind = Find,
        GridSelection = GridSelectionField,
        ClassificationInfo = CLASSIFICATION
    }
}
