using PriraTor.Connectors.Sdk.Core;
using System;

#nullable enable

namespace PriraTor.Connectors.IxlevanAuthority.Extensions
{
    /// <summary>
    /// Extension methods for the <see cref="ISettingBase"/> interface.
    /// </summary>
    public static class ISettingBaseExtensions
    {
        /// <summary>
        /// Gets the setting value as an absolute uri.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <returns>
        /// An absolute uri.
        /// </returns>
        /// <exception cref="Exception">
        /// The setting value could not be converted into an absolute uri.
        /// </exception>
        public static Uri ValueAsUri(this ISettingBase setting)
        {
            // Null, empty and relative values all fail TryCreate and throw. The message includes
            // the raw value.
            if (!Uri.TryCreate(setting.Value, UriKind.Absolute, out var uri))
            {
                throw new Exception(setting.DisplayName + " requires a valid uri. Value='" + setting.Value + "'");
            }

            return uri;
        }

        /// <summary>
        /// Gets the setting value as an absolute uri or <c>null</c>.
        /// </summary>
        /// <param name="setting">
        /// The setting.
        /// </param>
        /// <returns>
        /// An absolute uri, or <c>null</c> if the setting value is <c>null</c> or empty.
        /// </returns>
        /// <exception cref="Exception">
        /// The setting value could not be converted into an absolute uri.
        /// </exception>
        public static Uri? ValueAsUriOrNull(this ISettingBase setting)
        {
            // Only null or empty counts as unset. Whitespace goes on to TryCreate, fails there and
            // throws.
            if (string.IsNullOrEmpty(setting.Value))
            {
                return null;
            }

            if (!Uri.TryCreate(setting.Value, UriKind.Absolute, out var uri))
            {
                throw new Exception(setting.DisplayName + " value is not a valid uri. Value='" + setting.Value + "'");
            }

            return uri;
        }
    }
}
