using System.Reflection;
using System.Runtime.CompilerServices;

namespace PriraTor.Connectors.Manifest
{
    /// <summary>
    /// Additional context for connector assemblies
    /// </summary>
    public interface IConnectorLoadContext
    {
        /// <summary>
        /// Load an assembly from the specified path.
        /// Allows the implementor to customise behaviors, e.g. additional IoC/DI
        /// setup.
        /// </summary>
        Assembly LoadFromAssemblyPath(string assembly_path);
    }
}
