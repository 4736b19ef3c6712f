// Interface the code implements and calls; written from its implementors (DocumentCombinerFactory.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk;
using PriraTor.Core.Common.Notifications;
using PriraTor.Integrations;

namespace PriraTor.Integrations;

public interface IDocumentCombinerFactory
{
    IDocumentCombiner Create();
}
