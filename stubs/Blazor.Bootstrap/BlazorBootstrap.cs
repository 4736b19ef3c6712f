// Stand-in for the Blazor.Bootstrap component library (no registry serves it here). 010's JobAdd
// names its namespace and calls none of its members, so this holds the namespace and nothing more.
namespace BlazorBootstrap
{
    internal static class NamespaceHolder
    {
    }
}
