/*
 * Identifies an object by a Name and Uid pair, typed by T only at compile time; AsType copies both
 * strings into a reference of another type.
 */
using System;

namespace PriraTor.Configuration.Models
{    
    /// <summary>
    /// Represents an named object as a combination of uid and name
    /// </summary>
    public sealed record NamedObjectReference<T> : INamedObjectReference
    {
        public static NamedObjectReference<T> EmptyReference = new NamedObjectReference<T>()
        {
            Name = string.Empty,
            Uid = string.Empty
        };

        public required string Name { get; init; }

        public required string Uid { get; init; }

        public bool IsEmpty
        {
            // Record equality compares Name and Uid ordinally, so any reference whose two strings
            // are empty counts as empty, not just the shared instance.
            get => this == EmptyReference;
        }       

        public bool HasSameNameOrUid(NamedObjectReference<T> reference)
        {
            return String.Equals(this.Name, reference.Name, StringComparison.CurrentCultureIgnoreCase)
                || String.Equals(this.Uid, reference.Uid, StringComparison.CurrentCultureIgnoreCase);
        }

        public NamedObjectReference<TOut> AsType<TOut>()
        {
            return new NamedObjectReference<TOut>() { Name = this.Name, Uid = this.Uid };
        }
    }
}
