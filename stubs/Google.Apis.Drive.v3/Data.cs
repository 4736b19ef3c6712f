// Stand-in for the data types of the Google Drive API v3 client library (Google.Apis.Drive.v3, not served here):
// only the members 109's Google Drive connector reads or sets, as JSON objects the served Google.Apis core reads
// and writes with its own serializer.
using System.Globalization;
using Google.Apis.Requests;
using Newtonsoft.Json;

namespace Google.Apis.Drive.v3.Data
{
    /// <summary>A file or folder (a folder is a file of the folder mime type).</summary>
    public class File : IDirectResponseSchema
    {
        [JsonProperty("id")] public virtual string Id { get; set; }
        [JsonProperty("name")] public virtual string Name { get; set; }
        [JsonProperty("kind")] public virtual string Kind { get; set; }
        [JsonProperty("mimeType")] public virtual string MimeType { get; set; }
        [JsonProperty("shared")] public virtual bool? Shared { get; set; }
        [JsonProperty("size")] public virtual long? Size { get; set; }
        [JsonProperty("driveId")] public virtual string DriveId { get; set; }
        [JsonProperty("parents")] public virtual IList<string> Parents { get; set; }
        [JsonProperty("owners")] public virtual IList<User> Owners { get; set; }
        [JsonProperty("properties")] public virtual IDictionary<string, string> Properties { get; set; }

        /// <summary>The modified time as the service writes it (RFC 3339).</summary>
        [JsonProperty("modifiedTime")] public virtual string ModifiedTimeRaw { get; set; }

        /// <summary>The modified time in local time, read from <see cref="ModifiedTimeRaw"/>.</summary>
        [JsonIgnore]
        public virtual DateTime? ModifiedTime
        {
            get => string.IsNullOrEmpty(ModifiedTimeRaw) ? null
                : DateTimeOffset.Parse(ModifiedTimeRaw, CultureInfo.InvariantCulture).LocalDateTime;
            set => ModifiedTimeRaw = value?.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
        }

        public virtual string ETag { get; set; }
    }

    /// <summary>A user, as an owner of a file.</summary>
    public class User
    {
        [JsonProperty("displayName")] public virtual string DisplayName { get; set; }
        [JsonProperty("emailAddress")] public virtual string EmailAddress { get; set; }
    }

    /// <summary>A shared drive.</summary>
    public class Drive : IDirectResponseSchema
    {
        [JsonProperty("id")] public virtual string Id { get; set; }
        [JsonProperty("name")] public virtual string Name { get; set; }
        [JsonProperty("kind")] public virtual string Kind { get; set; }
        public virtual string ETag { get; set; }
    }

    /// <summary>One page of files.</summary>
    public class FileList : IDirectResponseSchema
    {
        [JsonProperty("files")] public virtual IList<File> Files { get; set; }
        [JsonProperty("nextPageToken")] public virtual string NextPageToken { get; set; }
        public virtual string ETag { get; set; }
    }

    /// <summary>One page of shared drives.</summary>
    public class DriveList : IDirectResponseSchema
    {
        [JsonProperty("drives")] public virtual IList<Drive> Drives { get; set; }
        [JsonProperty("nextPageToken")] public virtual string NextPageToken { get; set; }
        public virtual string ETag { get; set; }
    }
}
