/*
 * Compares two URIs on selected components only, using a chosen string comparison, and accepts
 * either Uri objects or strings.
 */
using System;

namespace PriraTor.Connectors.MyobAccountRight.Utils
{
    internal class UriComparer
    {
        private readonly StringComparison _stringComparison;
        private readonly UriComponents _components;

        public UriComparer(UriComponents components, StringComparison string_comparison)
        {
            _components = components;
            _stringComparison = string_comparison;
        }

        public bool Equals(Uri? left, Uri? right)
        {
            // A null left equals only a null right. A null right with a non-null left makes
            // Uri.Compare return nonzero, so the result is false.
            if (left == null) return right == null;
            return Uri.Compare(left, right, _components, UriFormat.UriEscaped, _stringComparison) == 0;
        }

        public bool Equals(string? left, string? right)
        {
            return Equals(ParseUriOrNull(left), ParseUriOrNull(right));
        }

        private static Uri? ParseUriOrNull(string? uri)
        {
            // Null and empty strings both become null, so "" equals null. Any other text goes to
            // the Uri constructor, which throws UriFormatException for relative or malformed
            // input.
            return !string.IsNullOrEmpty(uri) ? new Uri(uri) : null;
        }
    }
}
