/*
 * Settings for a preprocessing stage that refers to an external connection, a model, instructions
 * and a prompt, and names a target metadata id. Id is set only through the constructor, and Worker
 * always returns WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class AzureOpenAIStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.AzureOpenAI";
    public bool Enabled { get; set; }

	public AzureOpenAIStage(Guid id)
	{
		Id = id;
	}

	public Guid Id { get; private set; }
	public string Worker => WorkerName;
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public Guid? ExternalConnectionId { get; set; }
    public string? Model { get; set; }
    public string? Concept { get; set; }
    public string? Instructions { get; set; }
    public string? Prompt { get; set; }
    public string? TargetMetadataId { get; set; }
    public bool ParseResponseAsJson { get; set; }
    public int? TokenCount { get; set; }
    public bool OverwriteValues { get; set; }
    public bool SkipOnFailure { get; set; }
}
