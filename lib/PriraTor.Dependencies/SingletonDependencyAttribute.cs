// PriraTor.Dependencies: marks a class as a dependency that lives once per application, optionally under the
// service type it is registered as (Core's authority-server clients carry it).
using System;

namespace PriraTor.Dependencies
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SingletonDependencyAttribute : Attribute
    {
        public SingletonDependencyAttribute()
        {
        }

        public SingletonDependencyAttribute(Type service_type)
        {
            ServiceType = service_type;
        }

        /// <summary>The type the class is registered as; null registers the class itself.</summary>
        public Type? ServiceType { get; }
    }
}
