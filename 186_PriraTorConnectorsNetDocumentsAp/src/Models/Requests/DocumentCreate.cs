/*
 * Carries the options for creating a document: where it goes (cabinet, destination), its name,
 * extension and version name, its access settings and profile attributes, and flags for recent
 * lists, error handling and name sanitising. Every member is nullable, so an option that is never
 * set stays null.
 */
namespace PriraTor.Connectors.NetDocuments.ApiClients.Models.Requests;

/// <summary>A new document's parameters (sent with its file).</summary>
public class DocumentCreate : RequestParameters
{
    public string? Acl { get; set; }

    public string? AclStatus { get; set; }

    public bool? AddToRecent { get; set; }

    public bool? AddToRecentLocations { get; set; }

    public bool? AllowClosed { get; set; }

    public string? Cabinet { get; set; }

    public string? Destination { get; set; }

    public string? Email { get; set; }

    public string? Extension { get; set; }

    public bool? FailOnError { get; set; }

    public bool? IgnoreIug { get; set; }

    public string? Modified { get; set; }

    public string? Name { get; set; }

    public bool? PartialProfiling { get; set; }

    /// <summary>
    /// The profile values use the same custom-attribute model as the folder and document
    /// information.
    /// </summary>
    public List<CustomAttributeInfoModel>? Profile { get; set; }

    public string? ReturnValue { get; set; }

    public bool? SanitiseName { get; set; }

    public string? Sent { get; set; }

    public bool? UpdateRecentAttributes { get; set; }

    public string? VerName { get; set; }
}
