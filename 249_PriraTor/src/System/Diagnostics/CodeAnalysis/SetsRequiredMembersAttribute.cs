/*
 * Internal definition of the attribute that C# uses to mark a constructor as setting every
 * required member; it is limited to constructors.
 */
namespace System.Diagnostics.CodeAnalysis;

#pragma warning disable IDE0055 // Fix formatting

using System;

[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class SetsRequiredMembersAttribute : Attribute { }

#pragma warning restore IDE0055
