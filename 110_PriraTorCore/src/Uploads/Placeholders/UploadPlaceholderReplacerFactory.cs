using PriraTor.Configuration.Models;

using Microsoft.Extensions.Logging;

using PriraTor.Placeholders;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Placeholders;
using PriraTor.Uploads;
using PriraTor.Uploads.Placeholders;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Uploads.Placeholders;


public static class UploadPlaceholderReplacerFactory
{
    /// <summary>
    /// Creates an instance of placeholder replacer with no field values (the two forms below both take three
    /// arguments with their defaults, so a three-argument call needs this one).
    /// </summary>
    public static PlaceholderReplacer Create(UploadConfiguration upload, AppContext app_context, ILogger logger)
        => Create(upload, app_context, logger, (ReplaceUploadFieldValuePlaceholdersSource?)null);

    /// <summary>
    /// Creates an instance of placeholder replacer.
    /// Used when the value source has been provided.
    /// </summary>
    public static PlaceholderReplacer Create(UploadConfiguration upload, AppContext app_context, ILogger logger, IUploadIndexRecord? record = null)
    {
        // With no record, null is passed on, so field placeholders are left out.
        return Create(upload, app_context, logger, record != null ? new ReplaceUploadFieldValuePlaceholdersSource(record) : null);
    }


    /// <summary>
    /// Creates an instance of placeholder replacer.
    /// </summary>
    public static PlaceholderReplacer Create(UploadConfiguration upload, AppContext app_context, ILogger logger, ReplaceUploadFieldValuePlaceholdersSource? value_source = null)
    {
        var placeholder_replacer = new PlaceholderReplacer(logger);

        // The same handler instance is used both as the last handler and in the mutation below, so
        // line endings are replaced before and after values are filled in.
        var line_ending_handler = new LineEndingPlaceholderHandler(); // Handle line endings now and after values are substitued

        placeholder_replacer.Handlers.Add(new ApplicationPlaceholderHandler(logger));
        placeholder_replacer.Handlers.Add(new ServerIdentityPlaceholderHandler(ServerIdentificationFromSettings.Instance.Create(app_context.AppConfig.ServerSettings)));
        // This handler is registered before the user session and upload handlers.
        placeholder_replacer.Handlers.Add(new LegacyBackwardsCompatibilityDateTimePlaceholderHandler(logger));
        placeholder_replacer.Handlers.Add(new UserSessionPlaceholderHandler(new UserSessionDetailsAdaptor(app_context), logger));
        placeholder_replacer.Handlers.Add(new UploadPlaceholderHandler(upload));

        // Field placeholders are only added when there is a source of values.
        if (value_source != null)
        {
            placeholder_replacer.Handlers.Add(new UploadFieldPlaceholderHandler(value_source));
        }

        // Line endings should always be last
        placeholder_replacer.Handlers.Add(line_ending_handler);

        // This runs on text after values have been substituted, so line-ending placeholders
        // carried inside field values still get replaced.
        placeholder_replacer.CrossPlaceholderMutations = new List<Func<string, string>>
        {
            value => line_ending_handler.ReplaceLineEndingPlaceholders(value)
        };

        return placeholder_replacer;
    }
}
