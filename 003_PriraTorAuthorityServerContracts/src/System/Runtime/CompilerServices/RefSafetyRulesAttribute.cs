/*
 * Declares an internal attribute that can be used once per module and is not inherited. It stores
 * the integer passed as u in Version.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed partial class RefSafetyRulesAttribute : Attribute
    {
        public readonly int Version;

        public RefSafetyRulesAttribute(int u) { Version = u; }
    }
}
