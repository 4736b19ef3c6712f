namespace Microsoft.CodeAnalysis;

using System;

/// Indicates code is embedded in the containing assembly.
internal sealed class EmbeddedAttribute : Attribute
{
}
