/*
 * Serves a stored form submission as a downloadable file. Handle fetches the submission through
 * the mediator and calls guard to check that the requested page holds it and that the user may see
 * it. It then loads the serialized form and the submission's own page, and the page's first
 * generator renders the form into a temporary file. That file is reopened as the response stream.
 */
using System;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Generators;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Forms.Submissions.Queries;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Serilog;
using System.IO.Abstractions;
using System.Linq;


namespace PriraTor.WebApps.Web.Requests.Apps.Forms;

public class DownloadFormRequestHandler : IRequestHandler<DownloadFormRequest, DownloadFormResponse>
{
    private readonly IPermissionsService _authz;
    private readonly IFileSystem _fileSystem;
    private readonly IMediator _mediator;
    private readonly IFormStorageRepository _formStorage;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IGeneratorStrategy _generatorStrategy;
    private readonly IPrincipal _user;
    private readonly Serilog.ILogger _logger = Log.ForContext<DownloadFormRequestHandler>();
    
    public DownloadFormRequestHandler(IPermissionsService authz, IFileSystem fileSystem, IMediator mediator,
        IFormStorageRepository formStorage, IGeneratorStrategy generatorStrategy,
        IPageLocator<IFormsPage> pageLocator, IPrincipal user)
    {
        _authz = authz;
        _fileSystem = fileSystem;
        _mediator = mediator;
        _formStorage = formStorage;
        _pageLocator = pageLocator;
        _user = user;
        _generatorStrategy = generatorStrategy;
    }

    public async Task<DownloadFormResponse> Handle(DownloadFormRequest message, CancellationToken cancellationToken)
    {
        // The result may be null; guard rejects that before any member of it is read.
        var submission = await _mediator.Send(new SubmissionQuery(message.SubmissionId), cancellationToken);

        guard(submission, message.PageId);
        
        _logger.Debug("Found submission {submissionId} for token {token}", submission.Id, message.SubmissionId);

        // Form and page come from the submission, not message.PageId; guard already matched the
        // requested page's base page to it.
        var serializedForm = await _formStorage.GetForm(submission.Form.Id, submission.Form.PageId, cancellationToken);
        
        var page = _pageLocator.GetPage(submission.Form.PageId);

        var bundle = new StoredFormAdapter(submission.Form, serializedForm, _formStorage);

        var includeAppendices = false;

        // Only the first generator is used; a page with none passes null to the renderer.
        var generator = page.Generators.FirstOrDefault();
        
        // Only a LegacyPdfGenerator can turn appendices on; any other generator leaves the flag
        // false.
        if (generator is Administration.Infrastructure.Pages.Forms.Generators.LegacyPdfGenerator
            legacyGenerator)
        {
            includeAppendices = legacyGenerator.IncludeAppendices;
        }

        // GetTempFileName creates an empty file, so the Truncate mode below finds an existing file
        // to open.
        var tempFile = _fileSystem.Path.GetTempFileName();

        _logger.Debug("Writing data to remporary file {path}", tempFile);

        // Disposing the write stream at the end of the block releases the file before it is
        // reopened with FileShare.None.
        using (Stream fs = _fileSystem.FileStream.Create(tempFile,
                         FileMode.Truncate))
        {
            await _generatorStrategy.Render(generator, bundle,
                page, fs,
                IdentityHelper.GetUserId(_user),
                includeAppendices);
        }


        // DeleteOnClose ties the temp file to the returned stream, so disposing Data removes the
        // file.
        return new DownloadFormResponse
        {
            Data = _fileSystem.FileStream.Create(tempFile,
                FileMode.Open, FileAccess.Read, FileShare.None, 4096, FileOptions.DeleteOnClose),
            Filename = "submission.pdf"
        };
    }

    private void guard(ISubmission? submission, string pageId)
    {
        // The page named by the address must hold the submission, and be a public link or a page the user may view.
        var page = _pageLocator.GetPage(pageId);
        // The checks short-circuit left to right, so a null submission or unknown page fails
        // before any member is read. The permission check runs only for pages that are not public
        // links.
        if (submission != null && page != null && page.GetBasePage().Id == submission.Form.PageId &&
            (page is ILinkedFormsPage { Link.IsPublic: true } ||
             _authz.Authorize(_user, FormsResource.ForPage(page.GetBasePage().Id), FormsOperations.Page.View)))
        {
            return;
        }

        // Any failed condition ends the request here.
        throw new UnauthorizedAccessException();
    }
}
