/*
 * Stage settings for a prompt-based call over an optional external connection, with the response
 * written to a target metadata field.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Processors;

public class AzureOpenAIProcessor : StageProcessor
{
    public const string ProcessorId = "azureOpenAI";
    public override string Id => ProcessorId;
        
    public Guid? ExternalConnectionId { get; set; }
    public string Model { get; set; }
    public string Concept { get; set; }
    public string Instructions { get; set; }
    public string Prompt { get; set; }
    public string TargetMetadataId { get; set; }
    public bool ParseResponseAsJson { get; set; }
    /// <summary>
    /// Nullable, so an unset token count stays null rather than zero.
    /// </summary>
    public int? TokenCount { get; set; }
    public bool OverwriteValues { get; set; }
}
