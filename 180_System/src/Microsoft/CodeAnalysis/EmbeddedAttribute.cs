/*
 * Empty internal marker attribute, applied as [Embedded] to the compiler-services attributes.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : Attribute
    {
        public EmbeddedAttribute()
        {
        }
    }
}
