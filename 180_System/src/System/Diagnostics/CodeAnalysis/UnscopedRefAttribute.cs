namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Used to indicate that a reference may escape the scope it would otherwise be limited to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class UnscopedRefAttribute : Attribute
    {
    }
}
