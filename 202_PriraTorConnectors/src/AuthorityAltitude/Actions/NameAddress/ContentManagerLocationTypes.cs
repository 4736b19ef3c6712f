namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress
{
    /// <summary>
    /// Written for the build: the Content Manager location types a name is linked as (ContentManagerLocationTypeNames
    /// names them PERSON and COMPANY).
    /// </summary>
    internal enum ContentManagerLocationTypes
    {
        Person,
        Organisation,
    }
}
