/*
 * Parses a setting made of catalogue:field:value entries, separated by '|', into
 * CatalogueFieldUpdate objects wrapped in a FluentResults Result. For example, "C1:F1:V1|C2:F2:V2"
 * yields two updates.
 */
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Import
{
    internal class CatalogueFieldUpdatesParser
    {
        private readonly ILogger _logger;

        public CatalogueFieldUpdatesParser(ILogger logger)
        {
            _logger = logger;
        }

        public Result<IReadOnlyList<CatalogueFieldUpdate>> Parse(string input)
        {
            var catalogue_field_updates = new List<CatalogueFieldUpdate>();

            // Null or empty input returns a successful empty list.
            if (!string.IsNullOrEmpty(input))
            {
                // Empty entries, such as those from "||" or a trailing '|', are dropped; nothing
                // is trimmed.
                var lines = input.Split('|', StringSplitOptions.RemoveEmptyEntries);

                foreach (var line in lines)
                {
                    var parts = line.Split(':');

                    // Any other part count, such as a value containing ':', fails the whole parse
                    // and discards entries already read.
                    if (parts.Count() != 3)
                    {
                        _logger.LogWarning($"Update Catalogue Fields is formatted incorrectly: Part='{line}'");
                        return Result.Fail($"Update Catalogue Fields is formatted incorrectly: Part='{line}'");
                    }

                    catalogue_field_updates.Add(
                        new CatalogueFieldUpdate
                        {
                            CatalogueId = parts.ElementAt(0),
                            FieldId = parts.ElementAt(1),
                            FieldValue = parts.ElementAt(2)
                        }
                    );
                }
            }

            return catalogue_field_updates;
        }
    }
}
