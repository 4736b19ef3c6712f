/*
 * Abstract base for every custom action stage, holding identity, naming, disable, cascade,
 * chaining and index fields shared by all subtypes. The XmlInclude list tells XmlSerializer which
 * concrete types may appear where a CustomActionStage is declared. A new stage subclass not listed
 * here fails to serialize through the base type.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    [XmlInclude(typeof(BrilelinCustomActionStage))]
    [XmlInclude(typeof(PriraTorServerActionStage))]
    [XmlInclude(typeof(RouteActionStage))]
    [XmlInclude(typeof(AppIndexingActionStage))]
    [XmlInclude(typeof(AppFormsActionStage))]
    [XmlInclude(typeof(ConditionActionStage))]
    [XmlInclude(typeof(ConditionEndActionStage))]
    [XmlInclude(typeof(SqlQueryActionStage))]
    [XmlInclude(typeof(UpdateMetadataActionStage))]
    [XmlInclude(typeof(FilesystemActionStage))]
    [XmlInclude(typeof(DeleteActionStage))]
    [XmlInclude(typeof(HistoryActionStage))]
    [XmlInclude(typeof(SmtpActionStage))]
    [XmlInclude(typeof(NoteActionStage))]
    [XmlInclude(typeof(MergeAttachmentsActionStage))]
    [XmlInclude(typeof(GenerateAttachmentActionStage))]
    [XmlInclude(typeof(AzureBlobStorageActionStage))]
    [XmlInclude(typeof(RenameItemActionStage))]
    [XmlInclude(typeof(IncrementCounterActionStage))]
    public abstract class CustomActionStage
    {
        /// <summary>
        /// A new Guid on each construction; XmlSerializer constructs first and then overwrites this
        /// with a stored Id, so only XML lacking an Id gets a fresh one.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public string Alias { get; set; }

        public string Description { get; set; }

        public bool Disabled { get; set; }

        public bool Cascade { get; set; }

        /// <summary>
        /// Nullable, so an absent next stage is null rather than Guid.Empty.
        /// </summary>
        public Guid? NextStage { get; set; }

        public bool Index { get; set; }
    }
}
