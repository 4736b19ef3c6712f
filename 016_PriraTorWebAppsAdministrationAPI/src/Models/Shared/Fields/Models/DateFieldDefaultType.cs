namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
/// <summary>
/// Chooses where a date field's default value comes from.
/// </summary>
public enum DateFieldDefaultType
{
    /// <summary>
    /// No default value
    /// </summary>
    None,

    /// <summary>
    /// Use the Default property to set a static date
    /// </summary>
    Static,

    /// <summary>
    /// Use the current date as the default value
    /// </summary>
    Today,

    /// <summary>
    /// Use a http query to generate the default value
    /// </summary>
    Placeholder
}
