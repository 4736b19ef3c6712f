using System.Text.Json.Serialization;

namespace AlraVia.ContentServer.Rest.Api.Models.Ecm
{
    // The records-management and security-clearance models the connector (241) uses, written from its calls.

    /// <summary>A security clearance level a user may give.</summary>
    public class ClearanceLevel
    {
        public int SecurityLevel { get; set; }

        public string? Name { get; set; }
    }

    public class ClearanceLevelsResult
    {
        public List<ClearanceLevel> Data { get; set; } = [];
    }

    /// <summary>The clearance levels of a user (GET v2/securityclearancelevel/{user}).</summary>
    public class ClearanceLevelsResponse
    {
        public ClearanceLevelsResult Results { get; set; } = new();
    }

    /// <summary>A supplemental marking (its code, SupplementalMarking1, and its description).</summary>
    public class SupplementalMarking
    {
        [JsonPropertyName("supplemental_marking")]
        public string? SupplementalMarking1 { get; set; }

        public string? Desc { get; set; }
    }

    public class SupplementalMarkingsResult
    {
        public List<SupplementalMarking> Data { get; set; } = [];
    }

    /// <summary>The supplemental markings of a user (GET v2/supplementalmarkings/{user}).</summary>
    public class SupplementalMarkingsResponse
    {
        public SupplementalMarkingsResult Results { get; set; } = new();
    }

    /// <summary>Classifies a node (ClassId) with its records-management values, or marks it official.</summary>
    public class ApplyRmClassificationRequest
    {
        public long? ClassId { get; set; }

        public string? Accession { get; set; }

        public string? Addressee { get; set; }

        public string? CyclePeriod { get; set; }

        public DateTimeOffset? RecordDate { get; set; }

        public string? Essential { get; set; }

        public string? Establishment { get; set; }

        public DateTimeOffset? LastReviewDate { get; set; }

        public DateTimeOffset? NextReviewDate { get; set; }

        public bool? Official { get; set; }

        public string? Originator { get; set; }

        public string? Rsi { get; set; }

        public DateTimeOffset? ReceivedDate { get; set; }

        public string? SentTo { get; set; }

        public string? Status { get; set; }

        public DateTimeOffset? StatusDate { get; set; }

        public string? Storage { get; set; }

        public string? Subject { get; set; }
    }

    /// <summary>Sets the security level of nodes.</summary>
    public class UpdateSecurityLevelRequest
    {
        public int? CurrentSecurity { get; set; }

        public List<long> Ids { get; set; } = [];
    }

    /// <summary>Adds (Action 2) or removes supplemental markings on nodes.</summary>
    public class UpdateSupplementalMarkingsRequest
    {
        public int Action { get; set; }

        public List<long> Ids { get; set; } = [];

        public List<string> SupplementalMarkings { get; set; } = [];
    }

    /// <summary>The (empty) answer of a records-management update.</summary>
    public class RecordsManagementEmptyResponse
    {
    }
}
