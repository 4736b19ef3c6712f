/*
 * Describes one custom attribute of a cabinet: its id and name, whether it is required, its
 * maximum length, its kind of value and its lookup use.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>A cabinet's custom attribute.</summary>
public class CustomAttributeDefinition
{
    /// <summary>The kinds of value an attribute holds.</summary>
    public enum TypeEnum
    {
        String,
        Integer,
        Date,
        Boolean,
        Decimal,
    }

    public string? Id { get; set; }

    public string? Name { get; set; }

    public bool? IsRequired { get; set; }

    public int? MaxLength { get; set; }

    public TypeEnum? Type { get; set; }

    /// <summary>
    /// A plain string kept beside the typed Type; nothing here keeps the two in step.
    /// </summary>
    public string? TypeRaw { get; set; }

    public bool? UseLookup { get; set; }
}
