/*
 * Holds a profile attribute's id, name, required flag, raw type text and lookup flag, all
 * nullable.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A repository profile attribute.</summary>
public class ProfileAttributeModel
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public bool? IsRequired { get; set; }

    public string? TypeRaw { get; set; }

    public bool? UseLookup { get; set; }
}
