/*
 * Describes a processing request: its metadata, the user, the action and session ids as strings,
 * and which files are selected.
 */
using System.Dynamic;

using PriraTor.WebApps.Indexing.Domain.Item.Events;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Serialization.Json;

using Newtonsoft.Json;

namespace PriraTor.WebApps.Indexing.Domain.Processor;

public class ProcessPayload
{
    /// <summary>
    /// The converter lets Newtonsoft.Json read and write the IMetadataCollection interface.
    /// </summary>
    [JsonConverter(typeof(MetadataConverter))]
    public IMetadataCollection Metadata { get; set; }

    public string User { get; set; }

    public string ActionId { get; set; }

    public string SessionId { get; set; }

    /// <summary>
    /// This starts as an empty FileSelection rather than null, but its two dictionaries stay null
    /// until they are set.
    /// </summary>
    public FileSelection FileSelection { get; set; } = new();
}
