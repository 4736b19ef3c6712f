/*
 * Maps an upload command kind to a new command object bound to the application context and
 * integration manager, and returns null instead of throwing.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.IntegrationServices.Commands;
using PriraTor.Core.IntegrationServices.Commands.Input;
using PriraTor.Core.Tools;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.Core.IntegrationServices;

public static class UploadCommandFactory
{
    public static IUploadCommand? Create(AppContext app_context, IntegrationManager integration_manager, UploadCommands command_type, ILogger logger)
    {
        try
        {
            // Only UpdateProperties and UploadDocument are built. Any other kind logs a warning
            // and yields null.
            return command_type switch
                   {
                           UploadCommands.UpdateProperties => new UpdatePropertiesCommand(app_context, integration_manager, logger),
                           UploadCommands.UploadDocument => new UploadDocumentCommand(app_context, integration_manager, logger),
                           _ => DefaultCommand(logger, command_type)
                   };
        }
        catch (Exception ex)
        {
            // A constructor failure is logged and turned into null. Callers must therefore check
            // for null both for unsupported kinds and for failed construction.
            logger.LogError("{ex}", ex);

            return null;
        }
    }

    private static IUploadCommand? DefaultCommand(ILogger logger, UploadCommands command_type)
    {
        logger.LogWarning($"Upload command '{command_type}' is not supported");

        return null;
    }
}
