/*
 * Holds an item's name, extension, size, creator, last modifier and their times; each member is
 * nullable, so an attribute the response omits stays null.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models;

/// <summary>The standard attributes of a document, folder or workspace.</summary>
public class StandardAttributes
{
    public string? Id { get; set; }

    public string? Name { get; set; }

    public string? Ext { get; set; }

    public long? Size { get; set; }

    public string? CreatedBy { get; set; }

    public DateTime? Created { get; set; }

    public string? ModifiedBy { get; set; }

    public DateTime? Modified { get; set; }
}
