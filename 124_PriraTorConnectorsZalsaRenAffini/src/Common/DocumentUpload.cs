using System;
using System.Collections.Generic;

// Missing from the shipped part: the upload action's settings and index values, as the client and service
// DocumentUpload actions fill and read them.
namespace PriraTor.Connectors.ZalsaRen.Affinity
{
    internal class DocumentUploadSettings
    {
        public int MaxResults { get; set; }
    }

    internal class DocumentUploadFields
    {
        public string? DocumentName { get; set; }
        public string? MatterId { get; set; }
        public string? PhoneBook { get; set; }
        public string? Description { get; set; }
        public string? EmailDescription { get; set; }
        public string? Author { get; set; }
        public string? Operator { get; set; }
        public int? Profile { get; set; }
        public DateTime? DateCreated { get; set; }
        public DateTime? DateMailed { get; set; }
        public Dictionary<string, string>? CustomFields { get; set; }
        public string? ShowOnClientPortal { get; set; }
        public string? Sender { get; set; }
        public string? PrecedentCategory { get; set; }
        public string? Department { get; set; }
        public string? Branch { get; set; }
        public string? Folders { get; set; }
    }
}
