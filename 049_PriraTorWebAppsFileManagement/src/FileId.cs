/*
 * Wraps a Guid in its own ID type, with an Empty value and implicit conversions to and from Guid
 * and string. Equality and hashing use the wrapped Guid.
 */
using System;

namespace PriraTor.WebApps.FileManagement
{
    //Custom ID type, largely just to carry with it its own empty value.
    public struct FileId : IEquatable<Guid>, IEquatable<FileId>
    {
        private readonly Guid _id;

        public FileId(Guid id)
        {
            _id = id;
        }

        public static FileId Empty { get; } = new (Guid.Empty);

        public bool Equals(FileId other)
        {
            return _id.Equals(other._id);
        }

        public bool Equals(Guid other)
        {
            return _id.Equals(other);
        }

        /// <summary>
        /// A boxed Guid gives false here, even though Equals(Guid) with the same value gives true.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FileId id)
            {
                return Equals(id);
            }
            
            return false;
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override string ToString()
        {
            return _id.ToString();
        }

        public static FileId New() => new (Guid.NewGuid());

        /// <summary>
        /// The "D" format gives 32 hex digits in hyphenated groups, the same text as ToString().
        /// </summary>
        public static implicit operator string(FileId id)
        {
            return id._id.ToString("D");
        }

        /// <summary>
        /// Parsing goes through the Guid constructor, so null or text that is not a Guid throws
        /// instead of giving Empty.
        /// </summary>
        public static implicit operator FileId(string id)
        {
            return new FileId(new Guid(id));
        }

        public static implicit operator Guid(FileId id)
        {
            return id._id;
        }

        public static implicit operator FileId(Guid id)
        {
            return new FileId(id);
        }
    }
}
