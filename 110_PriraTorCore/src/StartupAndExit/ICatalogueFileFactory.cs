// Interface the code implements and calls; written from its implementors (IntegrationsCatalogueFactory.cs).
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common;
using PriraTor.Integrations;

namespace PriraTor.Core.StartupAndExit;

public interface ICatalogueFileFactory
{
    CatalogueFile Create();
}
