namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>Indicates that this constructor sets all required members for the current type.</summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute
    {
    }
}
