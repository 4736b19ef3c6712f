using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util
{
    /// <summary>
    /// Added for the build: 028's Azure Blob output awaits filter results with WithoutSync(), which no
    /// shipped part declares; it awaits without returning to the caller's synchronisation context.
    /// </summary>
    public static class TaskExtensions
    {
        public static ConfiguredTaskAwaitable<T> WithoutSync<T>(this Task<T> task) => task.ConfigureAwait(false);
    }
}
