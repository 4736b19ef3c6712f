/*
 * Page cloning contracts: one takes any IAppPage, a generic one keeps the page type.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;

namespace PriraTor.WebApps.Administration.Infrastructure.Services;

public interface IPageCloner
{
    IAppPage Clone(IAppPage page);
}

public interface IPageCloner<TPage> where TPage : IAppPage
{
    TPage Clone(TPage page);
}
