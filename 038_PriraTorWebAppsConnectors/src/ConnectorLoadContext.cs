using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

namespace PriraTor.WebApps.Connectors;

/// <summary>
/// A connector load contract that can be used for loading connector plugins into.
/// </summary>
public class ConnectorLoadContext : AssemblyLoadContext
{
    /// <summary>
    /// A list of assemblies that are shared between the host and connector assemblies.
    /// </summary>
    private static readonly string[] _sharedAssemblies = new string[]
    {
        "PriraTor.WebApps.Connectors.Sdk",
        "PriraTor.WebApps.Connectors.Authentication.Abstractions",
        "Microsoft.Extensions.DependencyInjection.Abstractions",          // Descriptor
        "Microsoft.Extensions.Logging.Abstractions",                      // NullLogger
    };

    /// <summary>
    /// The <see cref="AssemblyDependencyResolver"/> that is used for resolving dependencies and resolving
    /// any library paths of each assembly dependency.
    /// </summary>
    private AssemblyDependencyResolver _resolver;

    /// <summary>
    /// Initializes a new connector load context.
    /// </summary>
    /// <param name="connectorPath">The full path to the the connector assembly.</param>
    /// <param name="isCollectible">Whether the context supports unloading.</param>
    public ConnectorLoadContext(string connectorPath, bool isCollectible)
        : base(isCollectible)
    {
        // The resolver reads the connector's deps.json next to connectorPath to locate its private
        // managed and native dependencies.
        _resolver = new AssemblyDependencyResolver(connectorPath);
    }

    protected override Assembly Load(AssemblyName assemblyName)
    {
        // Load host dependencies from host application domain
        if (_sharedAssemblies.Contains(assemblyName.Name))
        {
            // Returning null falls back to the default context. Host and connector then share one
            // copy of these types, so casts such as to IConnector match across the boundary.
            return null;
        }

        var assemblyPath = _resolver.ResolveAssemblyToPath(assemblyName);
        if (assemblyPath != null)
        {
            return LoadFromAssemblyPath(assemblyPath);
        }

        // Assemblies the resolver cannot place also fall back to the default context.
        return null;
    }

    protected override IntPtr LoadUnmanagedDll(string unmanagedDllName)
    {
        var libraryPath = _resolver.ResolveUnmanagedDllToPath(unmanagedDllName);
        if (libraryPath != null)
        {
            return LoadUnmanagedDllFromPath(libraryPath);
        }

        // IntPtr.Zero lets the runtime fall back to its default native library search.
        return IntPtr.Zero;
    }
}
