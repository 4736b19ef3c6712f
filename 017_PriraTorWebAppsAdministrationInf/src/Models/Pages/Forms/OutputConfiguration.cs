/*
 * Abstract base for output configurations; XmlInclude lets XmlSerializer round-trip each listed
 * subclass through a base-typed reference.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;

[XmlInclude(typeof(EmailOutputConfiguration))]
[XmlInclude(typeof(FilesystemOutputConfiguration))]
[XmlInclude(typeof(DispatchOutputConfiguration))]
[XmlInclude(typeof(SqlServerOutputConfiguration))]
[XmlInclude(typeof(IndexingOutputConfiguration))]
[XmlInclude(typeof(PriraTorServerOutputConfiguration))]
[XmlInclude(typeof(IntegrationServerOutputConfiguration))]
public abstract class OutputConfiguration
{
    public abstract string TypeId { get; }
    
    /// <summary>
    /// Fresh per new instance; deserialization overwrites it with the stored value.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
}
