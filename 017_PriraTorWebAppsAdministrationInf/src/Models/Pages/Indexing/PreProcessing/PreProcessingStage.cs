/*
 * Defines how pre-processing stages are stored. PreProcessingStage holds the generic stage
 * settings and keeps the stage-specific settings in a StageProcessor object in its Processor
 * property. StageProcessor is an empty abstract base from which the processor types in the Stages
 * namespace derive. Each of those types is registered in its XmlInclude list, so XmlSerializer can
 * write and read Processor with the concrete type recorded in xsi:type.
 */
using System;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing
{
    // A processor subtype left off this list cannot be serialized through the Processor property;
    // XmlSerializer throws InvalidOperationException for the unexpected type.
    [XmlInclude(typeof(ConverterPreProcessingStage))]
    [XmlInclude(typeof(PriraTorServerPreProcessingStage))]
    [XmlInclude(typeof(OCRPreProcessingStage))]
    [XmlInclude(typeof(PdfCompatibilityProcessingStage))]
    [XmlInclude(typeof(UpdateMetadataPreProcessorStage))]
    [XmlInclude(typeof(MapMetadataPreProcessorStage))]
    [XmlInclude(typeof(ModifyPdfDocumentPreProcessorStage))]
    [XmlInclude(typeof(AzureFormsRecognizerPreProcessingStage))]
    [XmlInclude(typeof(IncrementCounterPreProcessorStage))]
    [XmlInclude(typeof(RenameItemPreProcessorStage))]
    [XmlInclude(typeof(SplitPreProcessorStage))]
    [XmlInclude(typeof(BarcodeRecognizerPreProcessingStage))]
    [XmlInclude(typeof(AutoProcessPreProcessorStage))]
    [XmlInclude(typeof(SqlQueryPreProcessorStage))]
    [XmlInclude(typeof(PageCountPreProcessorStage))]
    [XmlInclude(typeof(ClassificationPreProcessorStage))]
    [XmlInclude(typeof(ConditionPreProcessorStage))]
    [XmlInclude(typeof(ConditionEndPreProcessorStage))]
    [XmlInclude(typeof(AzureOpenAIPreProcessorStage))]
    [XmlInclude(typeof(MovePagePreProcessorStage))]
    [XmlInclude(typeof(DuplicateItemPreProcessorStage))]
    [XmlInclude(typeof(EmailContentExtractorPreProcessingStage))]
    [XmlInclude(typeof(DownloadLinkPreProcessorStage))]
    [XmlInclude(typeof(MergeAttachmentsPreProcessorStage))]
    [XmlInclude(typeof(AddNotePreProcessorStage))]
    [XmlInclude(typeof(PopulateDefaultPreProcessorStage))]
    [XmlInclude(typeof(IdentifyInfoProcessingStage))]
    [XmlInclude(typeof(DeletePagePreProcessorStage))]
    public abstract class StageProcessor
    {
    }

    public class PreProcessingStage
    {
        /// <summary>
        /// A fresh Guid for each new stage, overwritten by the stored value when read from XML.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Description { get; set; }
        public string ShortName { get; set; }
        /// <summary>
        /// Defaults to true, so a new stage is active unless switched off.
        /// </summary>
        public bool Enabled { get; set; } = true;
        public bool Cascade { get; set; }
        public bool SkipOnFailure { get; set; }
        /// <summary>
        /// Null unless set; when present, its concrete type must be one of the XmlInclude subtypes
        /// listed on StageProcessor.
        /// </summary>
        public StageProcessor Processor { get; set; }
    }
}
