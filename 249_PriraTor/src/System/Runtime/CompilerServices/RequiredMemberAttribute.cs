/*
 * Internal definition of the attribute that C# attaches to types, and to properties or fields
 * declared with the required modifier, at most once per target.
 */
namespace System.Runtime.CompilerServices;

#pragma warning disable IDE0055 // Fix formatting

using System;
using System.Diagnostics.CodeAnalysis;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class RequiredMemberAttribute : Attribute { }

#pragma warning restore IDE0055
