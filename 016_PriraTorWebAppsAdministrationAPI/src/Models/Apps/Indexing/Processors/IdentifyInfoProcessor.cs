/*
 * Stage wrapper whose Configuration holds one polymorphic detection model, resolved to its
 * subclass by the converter on IdentifyInfoConfigurationModel.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors.IdentifyInfo;

namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class IdentifyInfoProcessor : StageProcessor
{
    public const string ProcessorId = "identifyInfo";

    public override string Id => ProcessorId;

    public IdentifyInfoConfigurationModel Configuration { get; set; }
}
