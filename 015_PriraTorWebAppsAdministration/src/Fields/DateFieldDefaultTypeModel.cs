namespace PriraTor.WebApps.Administration.Fields
{
    /// <summary>
    /// How a date field gets its default. The explicit numbers keep stored values stable.
    /// </summary>
    public enum DateFieldDefaultTypeModel
    {
        None = 0,
        Static = 1,
        Today = 2,
        Placeholder = 3,
        // The date field's (089) names: a fixed date, and the value of another field (DefaultValue names it).
        SpecifyDate = Static,
        FieldValue = 4,
    }
}
