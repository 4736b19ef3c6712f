/*
 * Internal definition of the attribute that C# reads to let a ref from a method, property or
 * parameter escape its normal scope.
 */
namespace System.Diagnostics.CodeAnalysis;

#pragma warning disable IDE0055 // Fix formatting

using System;

[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
[ExcludeFromCodeCoverage]
internal sealed class UnscopedRefAttribute : Attribute { }

#pragma warning restore IDE0055
