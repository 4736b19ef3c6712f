/*
 * Defines the polymorphic base for every pipeline stage, plus two column classes with fixed types.
 * StageProcessor is serialized through NJsonSchema's inheritance converter: each JsonInheritance
 * attribute maps a discriminator string to a subclass, and each shown subclass returns that same
 * string from Id through its ProcessorId constant. Adding a stage therefore needs a subclass, its
 * constant, and a matching attribute here.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing;

// The keys are literals, not the ProcessorId constants, so a rename must change both; internal
// subclasses are registered here as well.
[JsonConverter(typeof(JsonInheritanceConverter))]
[JsonInheritance("prirator", typeof(PriraTorProcessor))]
[JsonInheritance("converter", typeof(ConverterProcessor))]
[JsonInheritance("ocr", typeof(OCRProcessor))]
[JsonInheritance("updateMetadata", typeof(UpdataMetadataProcessor))]
[JsonInheritance("modifyPdfDocument", typeof(ModifyPdfDocumentProcessor))]
[JsonInheritance("pdfCompliance", typeof(PdfComplianceProcessor))]
[JsonInheritance("azureFormsRecognizer", typeof(AzureFormsRecognizerProcessor))]
[JsonInheritance("mapMetadata", typeof(MapMetadataProcessor))]
[JsonInheritance("incrementCounter", typeof(IncrementCounterProcessor))]
[JsonInheritance("renameItem", typeof(RenameItemProcessor))]
[JsonInheritance("splitProcessor", typeof(SplitProcessor))]
[JsonInheritance("barcodeRecognizer", typeof(BarcodeRecognizerProcessor))]
[JsonInheritance("autoProcess", typeof(AutoProcessProcessor))]
[JsonInheritance("sqlQuery", typeof(QueryProcessor))]
[JsonInheritance("pageCount", typeof(PageCountProcessor))]
[JsonInheritance("classification", typeof(ClassificationProcessor))]
[JsonInheritance("condition", typeof(ConditionProcessor))]
[JsonInheritance("condition-end", typeof(ConditionEndProcessor))]
[JsonInheritance("azureOpenAI", typeof(AzureOpenAIProcessor))]
[JsonInheritance("movePage", typeof(MovePageProcessor))]
[JsonInheritance("duplicateItem", typeof(DuplicateItemProcessor))]
[JsonInheritance("emailContentExtractor", typeof(EmailContentExtractorProcessor))]
[JsonInheritance("downloadLink", typeof(DownloadLinkProcessor))]
[JsonInheritance("mergeAttachments", typeof(MergeAttachmentsProcessor))]
[JsonInheritance("addNote", typeof(AddNoteProcessor))]
[JsonInheritance("populateDefault", typeof(PopulateDefaultProcessor))]
[JsonInheritance("identifyInfo", typeof(IdentifyInfoProcessor))]
[JsonInheritance("deletePage", typeof(DeletePageProcessor))]
public abstract class StageProcessor
{
    // Get-only, so it is written out but never set from JSON; the discriminator alone chooses the
    // type.
    public abstract string Id { get; }
}

/// <summary>
/// Column whose type string is fixed by a get-only override.
/// </summary>
public class StatusColumn : CustomColumn
{
    public override string Type => "status";
}
/// <summary>
/// Column with a fixed, get-only type string.
/// </summary>
public class ThumbnailColumn : CustomColumn
{
    [JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public override string Type => "thumbnail";
}
