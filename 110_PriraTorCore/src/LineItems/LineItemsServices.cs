/*
 * Builds grid-profile helpers that all share the logger given at construction.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.LineItems.Remoting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.LineItems;

public class LineItemsServices
{
    private readonly ILogger _logger;

    public LineItemsServices(ILogger logger)
    {
        _logger = logger;
    }

    public GridProfileIniSerialiser CreateGridProfileIniSerialiser()
    {
        return new GridProfileIniSerialiser(_logger);
    }

    public GridProfileRequestBuilder CreateGridProfileRequestBuilder()
    {
        // Each call creates a fresh serialiser, which goes with the current build version into the
        // request builder.
        return new GridProfileRequestBuilder(CreateGridProfileIniSerialiser(), PrimaryMetaSettings.CurrentBuildVersion);
    }
}
