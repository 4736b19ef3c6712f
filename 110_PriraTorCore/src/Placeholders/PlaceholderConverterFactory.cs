/*
 * Builds PlaceholderConverter instances that rewrite placeholder names into long or short form.
 * Each base converter registers a system-name converter backed by PlaceholderDefinitions.System,
 * then one each for document and batch barcode names. The overloads that take a KfiConfiguration
 * build that base first and, when a configuration is given, register a KFI converter after the
 * others.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Kfis.Placeholders;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Placeholders
{
    public static class PlaceholderConverterFactory
    {
        public static PlaceholderConverter CreateLongFormatConverter(KfiConfiguration kfi, ILogger logger)
        {
            var converter = CreateLongFormatConverter(logger);

            // A null configuration is allowed and simply leaves the KFI converter out.
            if (kfi != null)
            {
                converter.RegisterConverter((n, u) => KfiPlaceholderNames.GetLongName(n, u, kfi));
            }

            return converter;
        }

        public static PlaceholderConverter CreateLongFormatConverter(ILogger logger)
        {
            var converter = new PlaceholderConverter(logger);

            // The system converter ignores the second lambda argument and looks names up only in
            // the shared System definitions.
            converter.RegisterConverter((n, u) => SystemPlaceholderNames.GetLongName(n, PlaceholderDefinitions.System));
            converter.RegisterConverter((n, u) => DocumentBarcodePlaceholderHandler.GetLongName(n, u));
            converter.RegisterConverter((n, u) => BatchBarcodePlaceholderHandler.GetLongName(n, u));

            return converter;
        }

        public static PlaceholderConverter CreateShortFormatConverter(KfiConfiguration kfi, ILogger logger)
        {
            var converter = CreateShortFormatConverter(logger);

            if (kfi != null)
            {
                converter.RegisterConverter((n, u) => KfiPlaceholderNames.GetShortName(n, u, kfi));
            }

            return converter;
        }

        public static PlaceholderConverter CreateShortFormatConverter(ILogger logger)
        {
            var converter = new PlaceholderConverter(logger);

            // Registers in the same order as CreateLongFormatConverter, so the two differ only in
            // which name form they produce.
            converter.RegisterConverter((n, u) => SystemPlaceholderNames.GetShortName(n, PlaceholderDefinitions.System));
            converter.RegisterConverter((n, u) => DocumentBarcodePlaceholderHandler.GetShortName(n, u));
            converter.RegisterConverter((n, u) => BatchBarcodePlaceholderHandler.GetShortName(n, u));

            return converter;
        }
    }
}
