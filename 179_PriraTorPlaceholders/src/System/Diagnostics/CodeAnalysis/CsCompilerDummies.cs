/*
 * Declares attribute types in the System.Diagnostics.CodeAnalysis and
 * System.Runtime.CompilerServices namespaces as internal classes. The C# compiler recognises these
 * attributes by namespace and name, so declaring them here lets source code in this assembly apply
 * them. They hold no logic beyond storing constructor arguments, and ExcludeFromCodeCoverage keeps
 * them out of coverage results.
 */
namespace System.Diagnostics.CodeAnalysis
{
    using System;

    /// <summary>
    /// ConstantExpected marks a parameter meant to receive a constant; Min and Max are typed object
    /// so bounds of any type can be given.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        public object Min { get; set; }

        public object Max { get; set; }
    }
}

namespace System.Diagnostics.CodeAnalysis
{
    using System;

    /// <summary>
    /// DoesNotReturn tells flow analysis that a call to the method never completes normally.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class DoesNotReturnAttribute : Attribute
    {
    }

    /// <summary>
    /// MaybeNullWhen(true) on an out parameter says it may be null when the method returns true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class MaybeNullWhenAttribute : Attribute
    {
        public MaybeNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        public bool ReturnValue { get; }
    }

    /// <summary>
    /// NotNullWhen(true) promises the parameter is non-null when the method returns true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class NotNullWhenAttribute : Attribute
    {
        public NotNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        public bool ReturnValue { get; }
    }
}

namespace System.Runtime.CompilerServices
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// A higher Priority makes the compiler prefer that overload among otherwise applicable
    /// candidates.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        public OverloadResolutionPriorityAttribute(int priority) => Priority = priority;

        public int Priority { get; }
    }
}

namespace System.Diagnostics.CodeAnalysis
{
    using System;

    /// <summary>
    /// SetsRequiredMembers tells the compiler the constructor sets every required member, so
    /// callers need no initialiser for them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute
    {
    }
}

namespace System.Runtime.CompilerServices
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// ModuleInitializer marks a static method that runs once when the module is loaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace System.Diagnostics.CodeAnalysis
{
    using System;

    /// <summary>
    /// UnscopedRef lets a ref, such as a struct's this, be returned beyond its default scope.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class UnscopedRefAttribute : Attribute
    {
    }
}

namespace System.Runtime.CompilerServices
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// InterpolatedStringHandler marks a type the compiler can build from an interpolated string
    /// instead of a string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class InterpolatedStringHandlerAttribute : Attribute
    {
    }
}

namespace System.Runtime.CompilerServices
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// RequiredMember is placed by the compiler on types and members that use the required
    /// modifier.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class RequiredMemberAttribute : Attribute
    {
    }
}
