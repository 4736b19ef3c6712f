namespace PriraTor.Connectors.Sdk.Service.Actions
{
    public enum NodePropertyTypes
    {
        /// <summary>
        /// Boolean is value 0, the default for an unset property type.
        /// </summary>
        Boolean, 
        Date,
        DateTime,
        Number,
        Text,
        // The name the LDAP connector (200) uses for Text.
        String = Text,
        // The WebDAV connector (196) marks its id and name properties as searchable ids.
        IdSearchable,
        // The name the ZalsaRen Affinity connector (124) uses for Text.
        String128 = Text,
        // The name the DocuShare connector (244) uses for Boolean.
        Bool = Boolean,
        // The Ixlevan Authority Purchases connector (247).
        Int = Number,
        Integer = Number,
        // The Google Drive connector (109): a text value taken from the node's property dictionary.
        Dictionary = Text,
        // The Financial Edge NXT connector (174).
        Numeric = Number,
        // The eDocs REST connector (178): the document number (searchable id) and its name/author columns.
        Id = IdSearchable,
        Name = Text,
        // The NetDocuments connector (102): its searchable id and name properties.
        Search = IdSearchable,
        // The Laserfiche connector (106): an entry id.
        Long = Number,
        // The VelviNix ECM connector (184): a user or group name.
        File = Text,
        // The iManage Work desktop connector (224): a plain text column.
        None = Text,
        // The SharePoint Online connector (162).
        Text_Type = Text,
        // The Objective WebTalk Plus connector (156).
        StringValue = Text,
        // The AlraVia Content Server web services connector (189): a shown text column, and a column carried with each
        // node and not shown (a type of its own).
        Public = Text,
        Hidden = 6,
        HIDDEN = Hidden,
    }
}
