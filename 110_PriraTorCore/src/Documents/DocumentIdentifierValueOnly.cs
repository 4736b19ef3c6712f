/*
 * Wraps a fixed string as a document identifier. Preview, value and cached value all return the
 * same string, so nothing is reserved or looked up.
 */
using PriraTor.Documents;

#nullable enable annotations

namespace PriraTor.Core.Documents
{
    public sealed class DocumentIdentifierValueOnly : IDocumentIdentifier
    {
        private readonly string _value;

        public DocumentIdentifierValueOnly(string value)
        {
            _value = value;
        }

        public string GetPreview()
        {
            return _value;
        }

        public string GetValue()
        {
            return _value;
        }

        public string GetCachedValue()
        {
            return _value;
        }

        /// <summary>
        /// Returns null for null or empty input, so this factory never wraps an empty string. The
        /// constructor itself accepts any value.
        /// </summary>
        public static DocumentIdentifierValueOnly? FromStringOrNull(string? value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return new DocumentIdentifierValueOnly(value);
            }

            return null;
        }
    }
}
