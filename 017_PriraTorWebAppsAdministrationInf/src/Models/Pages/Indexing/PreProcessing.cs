/*
 * Models the pre-processing pipeline as a list of stages. Each stage wraps shared fields and one
 * polymorphic StageProcessor carrying the type-specific settings. StageProcessor has no members of
 * its own, so the concrete type alone distinguishes a processor. XmlInclude registers each allowed
 * subtype with XmlSerializer, and an unlisted subtype fails to serialize through the base type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class PreProcessing
    {
        /// <summary>
        /// Starts as an empty list rather than null, and keeps stages in insertion order.
        /// </summary>
        public List<PreProcessingStage> Stages { get; set; } = new List<PreProcessingStage>();
    }

    public class PreProcessingStage
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }

        public string Description { get; set; }

        public string ShortName { get; set; }

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Null until assigned; XmlSerializer then writes no processor element for the stage.
        /// </summary>
        public StageProcessor Processor { get; set; }
    }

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
    public abstract class StageProcessor
    {

    }
}
