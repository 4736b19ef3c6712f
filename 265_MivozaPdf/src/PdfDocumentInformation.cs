// Missing from the shipped part: written for the build from its callers.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf
{
    /// <summary>The document information dictionary (/Info).</summary>
    public partial class PdfDocumentInformation
    {
        /// <summary>
        /// One shared dictionary: every property reads and writes it directly, and CosDictionary,
        /// SortCommand and ActionHandler all hand out this same object, so edits through any of
        /// them are seen by the others.
        /// </summary>
        private readonly PdfCosDictionaryContainer dictionary;

        public PdfDocumentInformation() : this(null) { }

        internal PdfDocumentInformation(PdfCosDictionaryContainer dictionary)
        {
            // A null argument is replaced by a fresh empty container, so the getters never
            // dereference null.
            this.dictionary = dictionary ?? new PdfCosDictionaryContainer();
        }

        /// <summary>
        /// Gives null when the key is absent or its value is not a string object, such as a name or
        /// a number.
        /// </summary>
        private string Get(string key) => (dictionary[key] as PdfCosString)?.Value;
        /// <summary>
        /// Setting null stores null under the key instead of a string object.
        /// </summary>
        private void Set(string key, string value) => dictionary[key] = value == null ? null : new PdfCosString(value);

        public string Author { get => Get("/Author"); set => Set("/Author", value); }
        public string Title { get => Get("/Title"); set => Set("/Title", value); }
        public string Subject { get => Get("/Subject"); set => Set("/Subject", value); }
        public string Keywords { get => Get("/Keywords"); set => Set("/Keywords", value); }
        public string Creator { get => Get("/Creator"); set => Set("/Creator", value); }
        public string Producer { get => Get("/Producer"); set => Set("/Producer", value); }

        /// <summary>The dictionary itself.</summary>
        public PdfCosDictionary CosDictionary => dictionary;
        internal PdfCosDictionaryContainer SortCommand => dictionary;
        internal PdfCosDictionaryContainer ActionHandler => dictionary;
    }
}
