/*
 * Resolves placeholders that describe the running process and machine: operator and computer
 * names, the OS name, a fresh GUID, the application instance and version, and the current date and
 * time. GetValue first tries exact matches on the uppercased text. It then tries prefix forms such
 * as S2(...) or NOW(...) that carry a format in parentheses, and returns null when nothing matches
 * so other handlers can answer. Username forms go through ReplaceFormattedUsernamePlaceholder and
 * date forms through PlaceholderFormatter, while GetDefinitions publishes a few of these names to
 * PlaceholderDefinitions.
 */
using static PriraTor.Core.Common.ApplicationInstance;
using PriraTor.Core.Environment.Windows;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Placeholders
{
    /// <summary>
    /// Keeps no per-document state; each value is read when GetValue runs, so two calls for NOW or
    /// GUID can give different results.
    /// </summary>
    public class ApplicationPlaceholderHandler : IPlaceholderHandler
    {
        private readonly ILogger _logger;

        public ApplicationPlaceholderHandler(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The switch and most prefix checks compare only uppercase_placeholder_text, so a label
        /// written in lower case here would never match.
        /// </summary>
        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            switch (uppercase_placeholder_text)
            {
                // ----------------------------------------
                case "S2":
                case "(OPERATOR NAME)":
                    return new ReplaceResult() { Value = System.Environment.UserName };

                // ----------------------------------------
                case "S8":
                case "(COMPUTER NAME)":
                case "PC":
                    return new ReplaceResult() { Value = System.Environment.MachineName };

                // ----------------------------------------
                case "OPERATINGSYSTEM":
                    return new ReplaceResult() { Value = WindowsSystemInfo.Instance.OSVersionName };

                // ----------------------------------------
                case "GUID":
                    // The "D" format gives 32 hex digits in hyphen-separated groups, 36 characters
                    // in all, and a new value is made on every call.
                    return new ReplaceResult() { Value = Guid.NewGuid().ToString("D") };


                case "INSTANCENAME":
                    return new ReplaceResult() { Value = ApplicationInfo.ApplicationInstanceName };

                // ----------------------------------------
                case "INSTANCENUMBER":
                    return new ReplaceResult() { Value = ApplicationInfo.InstanceNumber.ToString() };

                // ----------------------------------------
                case "APPLICATIONVERSION":
                    return new ReplaceResult() { Value = ApplicationInfo.ApplicationName + " - " + ApplicationInfo.FullVersion };

                // ----------------------------------------
                case "S3":
                case "NOW":
                case "(CURRENT DATE+TIME)":
                case "(DATE PROCESSED)":
                    // No format is passed, so the text follows the current culture's general date
                    // and time pattern and can differ between machines.
                    return new ReplaceResult() { Value = DateTime.Now.ToString() };
            }

            // ----------------------------------------
            if (uppercase_placeholder_text.StartsWith("S2("))
            {
                return ReplaceFormattedUsernamePlaceholder(System.Environment.UserName, placeholder_text, "S2(", ")", _logger);
            }

            // ----------------------------------------
            if (uppercase_placeholder_text.StartsWith("(OPERATOR NAME)("))
            {
                return ReplaceFormattedUsernamePlaceholder(System.Environment.UserName, placeholder_text, "(OPERATOR NAME)(", ")", _logger);
            }

            // ----------------------------------------
            if (placeholder_text.StartsWith("NOW("))
            {
                return PlaceholderFormatter.ReplaceFormattedDatePlaceholder(DateTime.Now, placeholder_text, "NOW(", ")");
            }

            // ----------------------------------------
            if (placeholder_text.StartsWith("(CURRENT DATE+TIME)("))
            {
                return PlaceholderFormatter.ReplaceFormattedDatePlaceholder(DateTime.Now, placeholder_text, "(CURRENT DATE+TIME)(", ")");
            }

            // ----------------------------------------
            if (placeholder_text.StartsWith("(DATE PROCESSED)("))
            {
                return PlaceholderFormatter.ReplaceFormattedDatePlaceholder(DateTime.Now, placeholder_text, "(DATE PROCESSED)(", ")");
            }

            // Null means this handler does not know the placeholder, which is different from a
            // ReplaceResult whose Value is null.
            return null;
        }

        // ----------------------------------------
        public static ReplaceResult ReplaceFormattedUsernamePlaceholder(string username, string formatted_placeholder, string placeholder_prefix, string placeholder_suffix, ILogger logger)
        {
            // Any exception, from extraction or from the case change, is logged and becomes a
            // ReplaceResult with a null Value, so the placeholder still counts as handled.
            try
            {
                // LOWER and UPPER are compared ignoring case, so S2(upper) with the username Admin
                // gives ADMIN; any other format, or a null one, returns the username unchanged.
                var format = PlaceholderFormatter.ExtractFormat(formatted_placeholder, placeholder_prefix, placeholder_suffix);
                if (format != null)
                {
                    if (string.Equals(format, "LOWER", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The ?. keeps a null username null instead of throwing.
                        return new ReplaceResult() { Value = username?.ToLower() };
                    }
                    else if (string.Equals(format, "UPPER", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return new ReplaceResult() { Value = username?.ToUpper() };
                    }
                }

                return new ReplaceResult() { Value = username };
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return new ReplaceResult() { Value = null };
        }

        // ----------------------------------------
        public static IEnumerable<PlaceholderDefinition> GetDefinitions()
        {
            // Returns three definitions: S2 and NOW by id alone, and the computer name under PC
            // with S8 as an id alias, so both map to one definition. These ids must not repeat any
            // other handler's, because PlaceholderDefinitions adds them with Dictionary.Add.
            return new[]
            {
                new PlaceholderDefinition("S2", "Operator Name", scopes: PlaceholderScopes.All, idAliases: null, descriptionAliases: null),
                new PlaceholderDefinition("PC", "Computer Name", scopes: PlaceholderScopes.All, idAliases: new List<string> { "S8" }),
                new PlaceholderDefinition("NOW", "Current Date+Time", scopes: PlaceholderScopes.All),
            };
        }
    }
}
