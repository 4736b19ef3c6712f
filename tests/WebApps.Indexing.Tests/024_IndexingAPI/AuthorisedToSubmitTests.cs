/*
 * Builds the submit check over settings that hold one indexing page with a single custom action
 * that has no upload. A permission stub allows only the operations it is given. A handler allowed
 * to view passes the known action and fails an unknown one with 500. A handler allowed nothing is
 * refused with 403.
 */
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's check before submitting an item with a page's action: an action that uploads to no
/// integration needs no sign-in, so the integration services are never asked.
/// </summary>
public class AuthorisedToSubmitTests
{
    [Fact]
    public async Task An_action_without_an_upload_needs_no_sign_in_an_unknown_action_fails_and_a_non_viewer_is_refused()
    {
        var settings = new SettingsModel();
        var approve = new CustomAction { Id = Guid.NewGuid(), Name = "Approve" };
        settings.AppPages.Add(new RIAPage { Id = "idx", Name = "Invoices", Actions = new[] { approve } });
        // This local factory gives each case a handler for the same signed-in principal, with only
        // the given operations allowed.
        AuthorisedToSubmitHandler handler(params string[] allowed) => new(new LegacyPageManagementService(settings), new Operations(allowed),
            new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "test")),
            null!, null!, null!, null!, settings);
        var viewer = handler(IndexingOperations.Page.View);

        // Approve has no upload, so the viewer gets no error and no upload integration id.
        var response = await viewer.Handle(new AuthorisedToSubmit("idx", approve.Id), CancellationToken.None);

        Assert.False(response.Error);
        Assert.Null(response.UploadIntegrationId);
        // An action id the page does not have is answered with 500.
        Assert.Equal((int)HttpStatusCode.InternalServerError,
            (await Assert.ThrowsAsync<HttpResponseException>(() => viewer.Handle(new AuthorisedToSubmit("idx", Guid.NewGuid()), CancellationToken.None))).Status);
        // With no operations allowed, even the known action is refused with 403.
        Assert.Equal((int)HttpStatusCode.Forbidden,
            (await Assert.ThrowsAsync<HttpResponseException>(() => handler().Handle(new AuthorisedToSubmit("idx", approve.Id), CancellationToken.None))).Status);
    }

    /// <summary>Allows the given page operations on every page.</summary>
    private class Operations(params string[] allowed) : IPermissionsService
    {
        /// <summary>
        /// Ignores the principal and the resource: only the operation name decides.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => allowed.Contains(operation);

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
