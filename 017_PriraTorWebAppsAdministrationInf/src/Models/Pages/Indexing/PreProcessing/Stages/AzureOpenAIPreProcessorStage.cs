/*
 * Processor settings for an Azure OpenAI request: connection, model, concept, instructions and
 * prompt. It also holds a target metadata id, JSON parsing and overwrite flags, and an optional
 * token count.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;

public class AzureOpenAIPreProcessorStage : StageProcessor
{
    public Guid? ExternalConnectionId { get; set; }
    public string Model { get; set; }
    public string Concept { get; set; }
    public string Instructions { get; set; }
    public string Prompt { get; set; }
    public string TargetMetadataId { get; set; }
    public bool ParseResponseAsJson { get; set; }
    public int? TokenCount { get; set; }
    public bool OverwriteValues { get; set; }
}
