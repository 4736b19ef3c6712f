using System;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions.Progress;

namespace PriraTor.Desktop.Common.Progress
{
    internal static class ItemProgressFactoryExtensions
    {
        /// <summary>
        /// A WinForms progress factory gives one whose progress windows are owned by the window with
        /// <paramref name="owner_handle"/>; any other factory, or no owner (0), is passed straight through.
        /// </summary>
        public static IItemProgressFactory WrapWinFormsOrPassThrough(this IItemProgressFactory factory, nint owner_handle, ILogger logger)
        {
            if (owner_handle == IntPtr.Zero || factory is not WinFormsItemProgressFactory)
                return factory;
            return new WinFormsItemProgressFactory(WinFormsProgressManager.Instance, owner_handle, logger);
        }
    }
}
