/*
 * Abstract base for external connections, carrying an id, a name and a description. The XmlInclude
 * list tells XmlSerializer which derived types may appear where ExternalConnection is declared, so
 * a new connection subclass must be listed here before it can be written or read back.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

[XmlInclude(typeof(AzureStorageExternalConnection))]
[XmlInclude(typeof(AzureFormRecognizerExternalConnection))]
[XmlInclude(typeof(AzureStorageBuiltInExternalConnection))]
[XmlInclude(typeof(AzureFormRecognizerBuiltInExternalConnection))]
[XmlInclude(typeof(MicrosoftGraphExternalConnection))]
[XmlInclude(typeof(AzureOpenAIExternalConnection))]
[XmlInclude(typeof(AzureOpenAIBuiltInExternalConnection))]
[XmlInclude(typeof(AzureAiLanguageExternalConnection))]
[XmlInclude(typeof(AzureAiLanguageBuiltInExternalConnection))]
[XmlInclude(typeof(PresidioExternalConnection))]
[XmlInclude(typeof(PresidioBuiltInExternalConnection))]
public abstract class ExternalConnection: IHasId<Guid>
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
}
