/*
 * Gives the data-contract shape of a stored session: its identity, timestamps, user names, owning
 * form and page, metadata, and a list of attachment entries. Each SessionFile entry holds an
 * attachment id, an optional name and a flag that marks it deleted.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;

namespace PriraTor.WebApps.Forms.Sessions.Serialization;

[DataContract]
public class SessionInfo
{
	[DataMember]
    public string? Username { get; set; }
	[DataMember]
    public DateTimeOffset Created { get; set; }
	[DataMember]
    public DateTimeOffset Modified { get; set; }
	[DataMember]
    public Guid Id { get; set; }
	[DataMember]
    public DateTimeOffset? Submitted { get; set; }

	[DataMember]
    public string? ModifiedBy { get; set; }

	[DataMember]
    public Guid? FormId { get; set; }
	[DataMember]
    public string? PageId { get; set; }

	[DataMember]
    public IMetadataCollection Metadata { get; set; } = MetadataCollection.Empty;

	[DataMember]
    public List<SessionFile> Attachments { get; set; } = new();
}

public class SessionFile
{
	public Guid Id { get; set; }
    public string? Name { get; set; }
    public bool Deleted { get; set; }
}
