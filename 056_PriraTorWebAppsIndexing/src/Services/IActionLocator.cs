/*
 * Looks up an IActionConfiguration by action id; the id parameter is nullable.
 */
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Custom;
using System;

namespace PriraTor.WebApps.Indexing.Services
{
    public interface IActionLocator
    {
        IActionConfiguration For(Guid? actionId);
    }
}
