/*
 * Chooses what an output contains. The directory output format is serialised by Newtonsoft.Json as
 * its name rather than a number. The selection, subject and attachment settings are created
 * non-null by default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public class OutputSelection
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public DirectoryOutputFormat OutputFormat { get; set; } = DirectoryOutputFormat.Subject;
        public SelectionConfiguration Selection { get; set; } = new SelectionConfiguration();
        public SubjectConfiguration Subject { get; set; } = new SubjectConfiguration();
        public AttachmentConfiguration Attachments { get; set; } = new AttachmentConfiguration();
    }

    public class SelectionConfiguration
    {
        /// <summary>
        /// Every part starts selected, so a new selection includes subject, attachments, artefacts
        /// and metadata until one is turned off.
        /// </summary>
        public SelectionConfiguration()
        {
            Subject = true;
            Attachments = true;
            Artefacts = true;
            Metadata = true;
        }

        public bool Subject { get; set; }
        public bool Attachments { get; set; }
        public bool Artefacts { get; set; }
        public bool Metadata { get; set; }
    }
}
