namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Used to indicate to the compiler that a method should be called
    /// in its containing module's initializer.
    /// </summary>
    /// <remarks>
    /// When one or more valid methods with this attribute are found in a compilation, the compiler will
    /// emit a module initializer which calls each of the attributed methods. A valid method must be
    /// static, parameterless, non-generic, and return <see langword="void"/>. Furthermore, it must be
    /// accessible from the containing module, and cannot be a local function.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
