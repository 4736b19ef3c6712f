/*
 * Builds the PlaceholderReplacer for a user session by adding handlers for application values,
 * server identity, legacy date and time names, session details and line endings, in that order.
 * One LineEndingPlaceholderHandler instance is both a handler and the source of the
 * cross-placeholder mutation.
 */
using PriraTor.Core.Common.Identity;
using PriraTor.Placeholders;
using PriraTor.Server;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Core.Placeholders
{
    public static class PlaceholderReplacerFactory
    {
        public static PlaceholderReplacer CreateSession(IUserSessionDetails session_details, IServerIdentification server_identification, ILogger logger)
        {
            var replacer = new PlaceholderReplacer(logger);

            // ----------------------------------------
            var line_ending_handler = new LineEndingPlaceholderHandler();

            // ----------------------------------------
            replacer.Handlers.Add(new ApplicationPlaceholderHandler(logger));
            replacer.Handlers.Add(new ServerIdentityPlaceholderHandler(server_identification));
            // Added after ApplicationPlaceholderHandler, which also answers S3 and (DATE
            // PROCESSED), but with a different date form.
            replacer.Handlers.Add(new LegacyBackwardsCompatibilityDateTimePlaceholderHandler(logger));
            replacer.Handlers.Add(new UserSessionPlaceholderHandler(session_details, logger));
            replacer.Handlers.Add(line_ending_handler);

            // ----------------------------------------
            replacer.CrossPlaceholderMutations = new List<System.Func<string, string>>
            {
                (value) => line_ending_handler.ReplaceLineEndingPlaceholders(value),
            };

            return replacer;
        }
    }
}
