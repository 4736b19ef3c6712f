/*
 * Supplies internal copies of compiler-recognised attributes for interpolated string handlers,
 * module initializers, overload priority and required members. The compiler emits
 * RequiredMemberAttribute on types such as PluginInfo whose properties use required.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
    AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute
    {
        public InterpolatedStringHandlerAttribute()
        { }
    }

    /// <summary>
    /// A static method marked with this runs once when its module is initialised, before other code
    /// in the module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
        public ModuleInitializerAttribute()
        { }
    }

    [AttributeUsage(
      AttributeTargets.Constructor |
      AttributeTargets.Method |
      AttributeTargets.Property,
      AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        /// <summary>
        /// Among applicable overloads, the one with the higher Priority value is preferred.
        /// </summary>
        public OverloadResolutionPriorityAttribute(int priority) => Priority = priority;

        public int Priority { get; }
    }

    [AttributeUsage(
      AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property,
      AllowMultiple = false,
      Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed class RequiredMemberAttribute : Attribute
    {
    }
}
