/*
 * API view of an integration type: an id, a display name and four capability flags.
 */
using PriraTor.WebApps.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class IntegrationType
{
    /// <summary>
    /// Copies DisplayName into Name, and copies Browsable, Lookupable, Searchable and Uploadable
    /// into the four flags.
    /// </summary>
    public IntegrationType(IIntegrationType type)
    {
        Id = type.Id;
        Name = type.DisplayName;
        Browse = type.Browsable;
        Lookup = type.Lookupable;
        Search = type.Searchable;
        Upload = type.Uploadable;
    }

    /// <summary>
    /// Leaves Id and Name null and every flag false.
    /// </summary>
    public IntegrationType()
    { }

    public string Id { get; set; }

    public string Name { get; set; }

    public bool Browse { get; set; }

    public bool Lookup { get; set; }

    public bool Upload { get; set; }

    public bool Search { get; set; }
}
