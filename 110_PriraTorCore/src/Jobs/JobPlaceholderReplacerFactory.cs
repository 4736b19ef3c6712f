/*
 * Assembles a placeholder replacer for one job by registering handlers for application, server
 * identity, legacy date/time, user session, server id counter, job and line-ending placeholders,
 * all using the factory's logger and app context. The line-ending handler is kept in a local so
 * that the same instance both resolves its own placeholders and, through
 * CrossPlaceholderMutations, rewrites line-ending placeholders in values produced by the replacer.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Placeholders;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Jobs;

public class JobPlaceholderReplacerFactory
{
    private readonly Common.AppContext _appContext;
    private readonly ILogger    _logger;
    
    public JobPlaceholderReplacerFactory(Common.AppContext app_context, ILogger logger)
    {
        _appContext = app_context;
        _logger = logger;
    }
    
    public PlaceholderReplacer Create(JobConfiguration job)
    {
        // Create builds a new replacer on each call, and the job handler captures the given
        // JobConfiguration, so a replacer reflects only the job it was created for.
        var placeholder_replacer = new PlaceholderReplacer(_logger);

        var line_ending_handler = new LineEndingPlaceholderHandler();

        placeholder_replacer.Handlers.Add(new ApplicationPlaceholderHandler(_logger));
        placeholder_replacer.Handlers.Add(
            new ServerIdentityPlaceholderHandler(
                ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings)));
        placeholder_replacer.Handlers.Add(
            new LegacyBackwardsCompatibilityDateTimePlaceholderHandler(_logger));
        placeholder_replacer.Handlers.Add(
            new UserSessionPlaceholderHandler(new Common.Identity.UserSessionDetailsAdaptor(_appContext), _logger));
        placeholder_replacer.Handlers.Add(
            new Documents.Placeholders.ServerIdCounterPlaceholderHandler(_appContext.IdCounterService, _logger));
        placeholder_replacer.Handlers.Add(
            new Placeholders.JobPlaceholderHandler(job));
        placeholder_replacer.Handlers.Add(
            line_ending_handler);

        // Replace the literal "Line Ending Placeholder" placeholder with the (Enhanced) line ending
        placeholder_replacer.CrossPlaceholderMutations = [(value) => line_ending_handler.ReplaceLineEndingPlaceholders(value)];

        return placeholder_replacer;
    }
}
