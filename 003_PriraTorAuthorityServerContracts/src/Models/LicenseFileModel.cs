/*
 * Describes a license file by index, name, license count and nullable expiry, plus flags for a
 * confirmed count, a duplicate, a missing file and a count reset.
 */
using System;

namespace PriraTor.AuthorityServer.Contracts.Models
{ 
    public class LicenseFileModel
    {
        public int FileIndex { get; set; }
        public string FileName { get; set; }
        public int Count { get; set; }
        public DateTimeOffset? Expires { get; set; }
        public bool CountConfirmed { get; set; }
        public bool IsDuplicate { get; set; }
        public bool IsMissing { get; set; }
        
        public bool LicenseCountWasReset { get; set; }
    }
}
