/*
 * Base of every external connection kind, serialized polymorphically so one API shape can carry
 * any connection subtype along with its shared id, name, description and use count.
 */
using Newtonsoft.Json;
using NJsonSchema.NewtonsoftJson.Converters;

namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

/// <summary>
/// NJsonSchema's JsonInheritanceConverter writes each subclass's TypeId into the "type" JSON
/// property and reads it back to pick the subclass when deserializing. A new connection class needs
/// its own JsonInheritance entry here, keyed by its TypeId, or JSON carrying its type value cannot
/// be mapped to it.
/// </summary>
[JsonConverter(typeof(NJsonSchema.NewtonsoftJson.Converters.JsonInheritanceConverter), "type")]
[JsonInheritance(AzureStorageExternalConnection.TypeId, typeof(AzureStorageExternalConnection))]
[JsonInheritance(AzureFormRecognizerExternalConnection.TypeId, typeof(AzureFormRecognizerExternalConnection))]
[JsonInheritance(AzureStorageBuiltInExternalConnection.TypeId, typeof(AzureStorageBuiltInExternalConnection))]
[JsonInheritance(AzureFormRecognizerBuiltInExternalConnection.TypeId, typeof(AzureFormRecognizerBuiltInExternalConnection))]
[JsonInheritance(MicrosoftGraphExternalConnection.TypeId, typeof(MicrosoftGraphExternalConnection))]
[JsonInheritance(AzureOpenAIExternalConnection.TypeId, typeof(AzureOpenAIExternalConnection))]
[JsonInheritance(AzureOpenAIBuiltInExternalConnection.TypeId, typeof(AzureOpenAIBuiltInExternalConnection))]
[JsonInheritance(AzureAiLanguageExternalConnection.TypeId, typeof(AzureAiLanguageExternalConnection))]
[JsonInheritance(AzureAiLanguageBuiltInExternalConnection.TypeId, typeof(AzureAiLanguageBuiltInExternalConnection))]
[JsonInheritance(PresidioBuiltInExternalConnection.TypeId, typeof(PresidioBuiltInExternalConnection))]
[JsonInheritance(PresidioExternalConnection.TypeId, typeof(PresidioExternalConnection))]
public abstract class ExternalConnection
{
    public Guid Id { get; set; }
    
    public string Name { get; set; }
    
    public string Description { get; set; }

    public int Uses { get; set; }
}
