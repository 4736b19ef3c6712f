/*
 * Declares, under the framework's own namespaces, the attributes that the C# compiler looks up by
 * full name for interpolated string handlers, module initializers, overload priority, required
 * members, and nullable and ref analysis, so these language features can be used where the base
 * library does not provide them. Each class has no access modifier, so it is internal to this
 * assembly, and each is excluded from code coverage.
 */
namespace System.Runtime.CompilerServices {
    using System.Diagnostics.CodeAnalysis;

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class InterpolatedStringHandlerAttribute : Attribute {
        public InterpolatedStringHandlerAttribute() {
        }
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class ModuleInitializerAttribute : Attribute {
        public ModuleInitializerAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class OverloadResolutionPriorityAttribute : Attribute {
        /// <summary>
        /// Among applicable overloads declared in the same type, those with a lower priority are
        /// dropped before the best one is picked; members without the attribute count as zero.
        /// </summary>
        public OverloadResolutionPriorityAttribute(int priority) {
            Priority = priority;
        }

        public int Priority { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class RequiredMemberAttribute : Attribute {
        public RequiredMemberAttribute() { }
    }

}

namespace System.Diagnostics.CodeAnalysis {
    using System;


    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class ConstantExpectedAttribute : Attribute {
        public object? Min { get; set; }
        public object? Max { get; set; }

    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class DoesNotReturnAttribute : Attribute {
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class MaybeNullWhenAttribute : Attribute {
        /// <summary>
        /// ReturnValue is the bool result after which the argument may be null, as with a Try
        /// method's out value once it returns false.
        /// </summary>
        public MaybeNullWhenAttribute(bool returnValue) {
            ReturnValue = returnValue;
        }

        public bool ReturnValue { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class NotNullWhenAttribute : Attribute {
        /// <summary>
        /// The argument is known to be non-null once the method returns this value, for example
        /// true from a Try method.
        /// </summary>
        public NotNullWhenAttribute(bool returnValue) {
            ReturnValue = returnValue;
        }

        public bool ReturnValue { get; }
    }

    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class SetsRequiredMembersAttribute : Attribute {
        public SetsRequiredMembersAttribute() {
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    sealed class UnscopedRefAttribute : Attribute {
        public UnscopedRefAttribute() {
        }
    }
}
