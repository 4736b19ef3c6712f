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
        // A field the web app's field views (090) post as a hidden input only; the kinds above keep their
        // own Hidden setting.
        Hidden,
        DATE = Date,
        EXTERNAL = ExternalApi,
        // The web app's (089) names for kinds above, where its code needs them as constants (the other
        // names, in FieldTypesNames, stay off the enum, whose names the web app writes to JSON).
        Text = TextBox,
        Radio = RadioButtons,
        NUMERIC = Numeric,
        IdCounter = IDCounter,
        IDField = IDCounter,
        PaymentField = Payment,
        IntegrationFind = Find
    }
}
