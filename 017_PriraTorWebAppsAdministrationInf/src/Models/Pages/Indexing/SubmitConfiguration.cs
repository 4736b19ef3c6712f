/*
 * Defines the old submit destinations: an abstract base with four concrete kinds, each holding
 * only its own settings. The XmlInclude attributes on the base let XmlSerializer write and read
 * any of the four wherever a property is typed as SubmitConfiguration, recording the concrete type
 * in the XML. A new subclass needs its own XmlInclude, or serializing it through the base type
 * fails.
 */
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Integrations;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    /// <summary>
    /// Where an indexing page sent submitted (or excepted) items before custom actions existed;
    /// CustomActionMigrator turns it into an output stage.
    /// </summary>
    [XmlInclude(typeof(DirectoryConfiguration))]
    [XmlInclude(typeof(PriraTorConfiguration))]
    [XmlInclude(typeof(IndexingConfiguration))]
    [XmlInclude(typeof(UploadConfiguration))]
    public abstract class SubmitConfiguration
    {
    }

    public class DirectoryConfiguration : SubmitConfiguration
    {
        public string Directory { get; set; }
        public string Filename { get; set; }
        public bool UniqueFilename { get; set; }
        public bool IncludeMetadata { get; set; }
        public OutputSelection Selected { get; set; }
    }

    public class PriraTorConfiguration : SubmitConfiguration
    {
        public Guid InstanceId { get; set; }
        public Guid RouteId { get; set; }
        public string RouteName { get; set; }
        public OutputSelection Selected { get; set; }
    }

    /// <summary>
    /// Unlike the other three kinds, this one has no OutputSelection. It names a page, queue type
    /// and queue instead.
    /// </summary>
    public class IndexingConfiguration : SubmitConfiguration
    {
        public string PageId { get; set; }
        public string QueueTypeId { get; set; }
        public string QueueId { get; set; }
        public string QueueName { get; set; }
    }

    public class UploadConfiguration : SubmitConfiguration
    {
        public UploadFunctionSettings Settings { get; set; }
        public UploadNamingSettings Naming { get; set; }
        public OutputSelection Selected { get; set; }
    }
}
