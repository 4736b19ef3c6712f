using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Placeholders
{
    using PriraTor.Primitives.Extensions;
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Placeholder converter, converts placeholders to target syntax using a series of registerable placeholder converters
    /// </summary>
    public class PlaceholderConverter
    {
        private readonly ILogger _logger;

        public PlaceholderConverter(ILogger logger)
        {
            _logger = logger;
            Converters = new List<ConvertPlaceholderDelegate>();
        }

        /// <summary>
        /// Un-typed delegate to convert placeholders for specific suites
        /// </summary>
        /// <param name="placeholder_text">incoming placeholder text</param>
        /// <param name="uppercase_placeholder_text">incoming uppercase placeholder text (to save multiple conversions)</param>
        /// <returns>a converted placeholder string if it understands the placeholder, or null if the placeholder is not understood by this delegate</returns>
        public delegate string ConvertPlaceholderDelegate(string placeholder_text, string uppercase_placeholder_text);

        public List<ConvertPlaceholderDelegate> Converters { get; private set; }

        /// <summary>
        /// Registers a converter.
        /// </summary>
        public PlaceholderConverter RegisterConverter(ConvertPlaceholderDelegate converter)
        {
            // Inserting at the front means the converter registered last is asked first and
            // overrides earlier ones.
            Converters.Insert(0, converter);
            return this;
        }

        /// <summary>
        /// Converts a typical placeholder format string to the target syntax
        /// </summary>
        [return: NotNullIfNotNull("value")]
        public string Convert(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Contains("<<") == false)
            {
                return value;
            }

            // Distinct uses the same current-culture comparer as the extraction, so repeated
            // placeholders are converted once; the Replace below still rewrites every occurrence.
            var placeholders = PlaceholderReplacer.ExtractPlaceholders(value, StringComparer.CurrentCulture).Distinct();
            foreach (var placeholder in placeholders)
            {
                // Takes off the surrounding "<<" and ">>", so "<<DATE>>" gives "DATE".
                var placeholder_text = placeholder.Substring(2, placeholder.Length - 4);
                var value_replacement = Converters
                        .Select(converter => converter(placeholder_text, placeholder_text.ToUpper()))
                        .FirstOrDefault(name => name != null);
                if (value_replacement != null)
                {
                    // The replacement is case-insensitive, so one converted placeholder also
                    // rewrites differently cased copies of it.
                    value = value.Replace(placeholder, $"<<{value_replacement}>>", StringComparison.CurrentCultureIgnoreCase);
                }
                else
                {
                    // Placeholders no converter understands are left in the text as they are.
                    _logger.LogDebug($"Unable to convert placeholder '{placeholder}' - It is either an invalid placeholder name or the placeholder is not supported in the current context");
                }
            }

            return value;
        }

        /// <summary>
        /// Clone this PlaceholderConverter and it's registered converters
        /// </summary>
        /// <remarks>
        /// For use when running recursively or in an m/t environment.
        /// </remarks>
        /// <returns>A new PlaceholderConverter just like this one</returns>
        public PlaceholderConverter Clone()
        {
            var clone = (PlaceholderConverter)this.MemberwiseClone();
            // Copies the list so that registering on the clone does not change the original; the
            // logger and the delegates themselves are shared.
            clone.Converters = Converters.ToList();
            return clone;
        }
    }
}
