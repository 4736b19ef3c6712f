namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Used to indicate to the compiler that a <see langword="ref"/> struct
    /// method, property or indexer does not capture the <c>this</c> reference
    /// into any <see langword="ref"/> struct fields. The attribute also used
    /// to indicate a parameter that may have values assigned that should not
    /// be scoped by the callee.
    /// </summary>
    /// <remarks>
    /// This attribute would be used to annotate a method, property or indexer
    /// of a ref struct that returns a <see langword="field"/>. It can also be
    /// used to annotate a parameter to a method that will not be assigned to
    /// any other parameters with a narrower scope (e.g. the parameters of the
    /// method).
    /// </remarks>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]    
    internal sealed class UnscopedRefAttribute : Attribute
    {
    }
}
