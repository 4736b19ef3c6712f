/*
 * Reports a form as public only when its located page is an ILinkedFormsPage whose Link.IsPublic
 * is true; a page of any other type, including null, gives false.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

public class IsPublicFormHandler(IPageLocator<IFormsPage> pageLocator) : IRequestHandler<IsPublicForm, bool>
{
    private readonly IPageLocator<IFormsPage> _pageLocator = pageLocator;

    public async Task<bool> Handle(IsPublicForm request, CancellationToken cancellationToken)
    {
        var page = _pageLocator.GetPage(request.FormId);

        return page is ILinkedFormsPage { Link.IsPublic: true };
    }
}
