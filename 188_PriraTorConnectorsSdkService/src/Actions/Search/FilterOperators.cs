namespace PriraTor.Connectors.Sdk.Service.Actions.Search
{
    public enum FilterOperators
    {
        /// <summary>
        /// Equals is value 0, the default for an unset operator.
        /// </summary>
        Equals,
        Contains,
        StartsWith,
        EndsWith,
        // The name the LDAP connector (200) uses for Equals.
        Equal = Equals
        ,
        // Names the CyviRel connector (129) uses.
        EqualTo = Equals,
        BeginsWith = StartsWith,
        // The name the IxmeVex connector (206) uses for Contains.
        Like = Contains,
        // The comparisons the Ixlevan Authority Purchases connector (247) offers on numbers, dates and text.
        NotEquals = 4,
        GreaterThan = 5,
        LessThan = 6,
        GreaterThanOrEquals = 7,
        LessThanOrEquals = 8,
        // The eDocs REST connector (178).
        Eq = Equals,

        // The QuabeVex Content Manager connector (221).
        Is = Equals,
        // The Objective WebTalk Plus connector (156).
        Begins = StartsWith,
        Ends = EndsWith,
        IsExact = Equals,
    }
}
