/*
 * Abstract base for every form output destination; XmlInclude names nine subclasses so
 * XmlSerializer can read and write them through this base, and each of them returns its own Name
 * constant as TypeId.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms.OutputConfigurations
{

    [XmlInclude(typeof(EmailOutputConfiguration))]
    [XmlInclude(typeof(FilesystemOutputConfiguration))]
    [XmlInclude(typeof(DispatchOutputConfiguration))]
    [XmlInclude(typeof(SqlServerOutputConfiguration))]
    [XmlInclude(typeof(IndexingOutputConfiguration))]
    [XmlInclude(typeof(PriraTorServerOutputConfiguration))]
    [XmlInclude(typeof(IntegrationServerOutputConfiguration))]
    [XmlInclude(typeof(ApiEndpointOutputConfiguration))]
    [XmlInclude(typeof(AzureBlobStorageOutputConfiguration))]

    public abstract class OutputConfiguration
    {
        public abstract string TypeId { get; }

        public string DestinationName { get; set; }

        /// <summary>
        /// Each new instance gets a fresh Guid; when XmlSerializer reads an Id element, that value
        /// replaces the generated one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        /// <summary>
        /// New destinations start enabled.
        /// </summary>
        public bool Enabled { get; set; } = true;
    }
}
