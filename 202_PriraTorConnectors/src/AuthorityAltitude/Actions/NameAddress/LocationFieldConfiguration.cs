namespace PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress
{
    /// <summary>
    /// The Location field configuration for converting to/from the serialised setting value
    /// </summary>
    /// <param name="TrimFieldName">The Trim Field Name (e.g. Surname)</param>
    /// <param name="ValueFormat">The value format string with [Property] placeholders</param>
    internal record LocationFieldConfiguration(string TrimFieldName, string ValueFormat);
}
