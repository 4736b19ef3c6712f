/*
 * Stage settings with a nullable extraction type, so an unset choice stays null.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class EmailContentExtractorProcessor : StageProcessor
{
    public const string ProcessorId = "emailContentExtractor";
    public override string Id => ProcessorId;

    public ExtractDataTypeModel? ExtractionType { get; set; }
}
