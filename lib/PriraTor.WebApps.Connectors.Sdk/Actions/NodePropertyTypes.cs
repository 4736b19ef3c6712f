namespace PriraTor.WebApps.Connectors.Sdk.Actions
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
        // The Xero connector (138).
        String = Text,
        Integer = Number,
        // The TalnoRel connector's web-app searches (142): plain text.
        Standard = Text,
    }
}
