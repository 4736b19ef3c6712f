/*
 * Abstract base for custom action stages, holding the id, naming, enable, linking and bulk-action
 * fields that every stage type inherits. Concrete stage types derive from it and are registered in
 * the XmlInclude list. This lets XmlSerializer round-trip an array of mixed stage types, such as
 * CustomAction.Stages, writing each element with an xsi:type that names its concrete class.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions
{
    // A stage subtype missing from this list cannot be serialized through a CustomActionStage
    // reference; XmlSerializer throws InvalidOperationException for the unexpected type.
    [XmlInclude(typeof(PreProcessingActionStage))]
    [XmlInclude(typeof(IndexActionStage))]
    [XmlInclude(typeof(FieldOverrideActionStage))]
    [XmlInclude(typeof(BarcodeRecognizerActionStage))]
    [XmlInclude(typeof(SaveActionStage))]
    [XmlInclude(typeof(SendToPackageActionStage))]
    [XmlInclude(typeof(RerouteActionStage))]
    [XmlInclude(typeof(DeletePageActionStage))]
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
    [XmlInclude(typeof(RedactionActionStage))]
    [XmlInclude(typeof(ClassificationActionStage))]
    [XmlInclude(typeof(DuplicateItemActionStage))]
    [XmlInclude(typeof(MovePageActionStage))]
    [XmlInclude(typeof(IdentifyInfoActionStage))]
    [XmlInclude(typeof(ApiEndpointStage))]
    public abstract class CustomActionStage
    {
        /// <summary>
        /// Each new stage gets a fresh Guid. During deserialization a stored Id element overwrites
        /// it, while a stage read without one keeps a newly generated value, so its id changes on
        /// every load.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Alias { get; set; }
        public string Description { get; set; }
        public bool Disabled { get; set; }
        public bool Cascade { get; set; }
        /// <summary>
        /// Nullable, so an unset value is null rather than Guid.Empty.
        /// </summary>
        public Guid? NextStage { get; set; }
        public bool Index { get; set; }
        /// <summary>
        /// No initializer: this list is null on a new stage and after reading XML that lacks it, so
        /// check for null before use.
        /// </summary>
        public List<string> AllowedBulkActions { get; set; }
        public bool RestrictBulkActions { get; set; }
    }
}
