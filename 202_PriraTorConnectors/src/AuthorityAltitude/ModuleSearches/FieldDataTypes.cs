namespace PriraTor.Connectors.AuthorityAltitude.ModuleSearches
{
    /// <summary>
    /// Written for the build: the data type of a module search's field in ModuleSearches.json ("String" or "Integer").
    /// </summary>
    internal enum FieldDataTypes
    {
        String,
        Integer,
    }
}
