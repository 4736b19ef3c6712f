namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.SimpleSearch
{
    /// <summary>
    /// Written for the build (as the purchases connector's (247) of the same name): how a simple search field's value is
    /// treated: text matching, or Equals on a parsed whole number.
    /// </summary>
    internal enum FieldDataTypes
    {
        String,
        Integer,
    }

    /// <summary>
    /// Written for the build (as 247's): the kind of comparison a search operator performs.
    /// </summary>
    internal enum SearchOperatorTypes
    {
        Contains,
        StartsWith,
        EndsWith,
        Equals,
    }
}
