using PriraTor.Documents.Abstractions;
using System.Collections.Generic;

namespace PriraTor.Documents
{
    /// <summary>
    /// Special type of Dictionary for keeping track of Document Renditions
    /// </summary>
    /// <typeparam name="TValue"></typeparam>
    public class FilePageReferenceDictionary<TValue> : Dictionary<string, TValue>
    {
        /// <summary>
        /// Constructor, use case insensitive key comparison.
        /// </summary>
        public FilePageReferenceDictionary() : base(System.StringComparer.CurrentCultureIgnoreCase)
        {
        }

        /// <summary>
        /// Constructor with initial capacity
        /// </summary>
        public FilePageReferenceDictionary(int capacity) : base(capacity, System.StringComparer.CurrentCultureIgnoreCase)
        {
        }

        /// <summary>
        /// Constructor from existing dictionary
        /// </summary>
        /// <param name="dictionary"></param>
        public FilePageReferenceDictionary(Dictionary<string, TValue> dictionary) : base(dictionary, System.StringComparer.CurrentCultureIgnoreCase)
        {
        }

        /// <summary>
        /// Creates a clone of this dictionary (a shallow copy)
        /// </summary>
        /// <returns></returns>
        public FilePageReferenceDictionary<TValue> Clone() => new FilePageReferenceDictionary<TValue>(this);

        /// <summary>
        /// Indexing using IFilePageReference
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TValue this[IFilePageReference key]
        {
            // The getter throws KeyNotFoundException when the path and page pair is absent. Use
            // TryGetValue or ValueOrDefault where a miss is expected.
            get => base[FilePageReferenceToKey(key)];
            // The setter adds a new entry or overwrites an existing one. Add throws
            // ArgumentException if the key is already present.
            set => base[FilePageReferenceToKey(key)] = value;
        }

        /// <summary>
        /// Stores a value using an IFilePageReference as the key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(IFilePageReference key, TValue value) => base.Add(FilePageReferenceToKey(key), value);

        /// <summary>
        /// Tests to see if the dictionary contains a value, using an IFilePageReference as the key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(IFilePageReference key) => base.ContainsKey(FilePageReferenceToKey(key));

        /// <summary>
        /// Outs a value using an IFilePageReference as the key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryGetValue(IFilePageReference key, out TValue value) => base.TryGetValue(FilePageReferenceToKey(key), out value);

        /// <summary>
        /// Gets a value using an IFilePageReference as the key, or the Type's default, if no value present.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public TValue ValueOrDefault(IFilePageReference key) => base.TryGetValue(FilePageReferenceToKey(key), out var value) ? value : default(TValue);

        /// <summary>
        /// Every IFilePageReference overload builds its key here, so string keys and reference keys
        /// stay interchangeable. A null reference throws NullReferenceException at this point.
        /// </summary>
        private string FilePageReferenceToKey(IFilePageReference file_page_reference)
        {
            // The key is the path, then "_p", then the page number. For example, path
            // "C:\Scan\img.tif" and page 3 give "C:\Scan\img.tif_p3". Keys are compared ignoring
            // case under the current culture, so paths differing only in case share one entry.
            return $"{file_page_reference.Path}_p{file_page_reference.PageNumber}";
        }
    }
}
