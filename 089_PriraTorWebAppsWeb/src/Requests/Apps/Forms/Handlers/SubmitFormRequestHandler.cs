/*
 * Handles a form post for a forms page by checking access, reading the action and optional
 * template id from the posted fields, and dispatching to save, template save, submit,
 * verification, verified submit or cancel. Posted values become metadata, signature image files
 * become session attachments, and the metadata is stored on a session keyed by the session id
 * field and the page id, or the target page id for linked pages. Saving and submitting then bind
 * that session to a form, creating one when needed, and assign a contact. Submissions go through
 * the mediator and are polled until settled, and the session is removed when no error is reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.Commands;
using PriraTor.WebApps.Authorization.Contracts.Pages.Forms;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Estimates;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Models;
using PriraTor.WebApps.Forms.Queries;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Forms.Submissions.Queries;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Payments.Transactions.Query;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Seedwork.API.Utilities;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util;
using PriraTor.WebApps.Web.Models.Apps.Forms;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Polly;
using Polly.Timeout;
using Serilog;

namespace PriraTor.WebApps.Web.Requests.Apps.Forms.Handlers;

using ISessionService = PriraTor.WebApps.Forms.Sessions.ISessionService;
/// <summary>
/// Each request is handled by one call to Handle, which does all routing; the private methods share
/// only the injected services and the current principal.
/// </summary>
public class SubmitFormRequestHandler : IRequestHandler<SubmitFormRequest, SubmitResultModel>
{
    private readonly IMediator _mediator;
    private readonly IPageLocator<IFormsPage> _pageLocator;
    private readonly IFormMetadataFactory _metadataFactory;
    private readonly IFileSystem _filesystem;
    private readonly IPermissionsService _authz;
    private readonly ISessionService _sessionService;
    private readonly IFormStorageRepository _formStorage;
    /// <summary>
    /// The current principal, used for the page manager check, template ownership and the internal
    /// contact; Handle's guard uses the request's own User instead.
    /// </summary>
    private readonly IPrincipal _user;
    /// <summary>
    /// Gives access to the HTTP context, whose session id is passed with each SubmitFormCommand,
    /// separate from the session id posted in the form.
    /// </summary>
    private readonly IHttpContextAccessor _accessor;
    private readonly IFormTemplateService _formTemplateService;
    private readonly ILogger _logger = Log.ForContext<SubmitFormRequestHandler>();


    public SubmitFormRequestHandler(
        IMediator                              mediator,
        IPageLocator<IFormsPage>               pageLocator,
        IFormMetadataFactory                   metadataFactory,
        IFileSystem                            filesystem,
        IPermissionsService                    authz,
        ISessionService                        sessionService,
        IFormStorageRepository                 formStorage,
        IPrincipal                             user,
        IHttpContextAccessor                   accessor,
        IFormTemplateService                   formTemplateService )
    {
        _mediator = mediator;
        _pageLocator = pageLocator;
        _metadataFactory = metadataFactory;
        _filesystem = filesystem;
        _authz = authz;
        _sessionService = sessionService;
        _formStorage = formStorage;
        _user = user;
        _accessor = accessor;
        _formTemplateService = formTemplateService;
    }


    public async Task<SubmitResultModel> Handle( SubmitFormRequest message, CancellationToken ct )
    {
        // The guard runs before any action is read, so an unauthorized caller fails here;
        // GetBasePage resolves the page whose settings drive every branch below.
        IFormsPage page = guardPage( message.PageId, message.User ).GetBasePage();

        // We need to parse the action string from the request. There's two possibilities:
        //      1. We are using the user-defined form actions ("save","submit","cancel"? etc)
        //      2. We are using the system defined template actions "display=...,action=..." etc
        // Both types of formats get parsed differently: #1 will return a string form action #2 will return a templateId
        string actionString = message.SkipValidation ? "submit" : getFormAction( message );
        // SkipValidation forces the plain submit path and ignores any posted template id, so a
        // verified submission can never be routed to a template save.
        var templateId = message.SkipValidation ? null : getTemplateId( message );
        _logger.Verbose( "Form Action: {actionString}", actionString ?? "none" );

        // A missing action field gives null here and falls to the default case, so every request
        // must post one of the listed actions.
        switch( actionString )
        {
            // The same "save" action means a form save when no template id was posted and a
            // template save when one was.
            case "save" when !templateId.HasValue:
                _logger.Debug( "Save form requested for page {pageId} and session {sessionId}", page.Id, message.SessionId );
                return await saveForm( message, ct, page );
            case "save":
                _logger.Debug( "Save template requested for template {templateId} and session {sessionId}", templateId, message.SessionId );
                return await saveTemplate( message, ct, page, templateId.Value );
            case "submit":
                _logger.Debug( "Submit form requested for page {pageId} and session {sessionId}", page.Id, message.SessionId );
                // Because && binds tighter than ||, this branch runs when verification is off, or
                // when the caller manages the page and validation is not skipped; with
                // verification on, a non-manager gets the email step and a skipped validation gets
                // the verified submit.
                if( !page.Verification.Enabled || isPageManager( message.PageId ) && !message.SkipValidation )
                {
                    _logger.Debug( "Submit form requested for page {pageId} and session {sessionId}", page.Id, message.SessionId );
                    return await submitForm( message, ct, page );
                }
                else if( page.Verification.Enabled && !message.SkipValidation )
                {
                    _logger.Debug( "Submit form verification requested for page {pageId} and session {sessionId}", page.Id, message.SessionId );
                    return await submitFormVerification( message, ct, page );
                }
                else if( page.Verification.Enabled && message.SkipValidation )
                {
                    _logger.Debug( "Submit verified form requested for page {pageId} and session {sessionId}", page.Id, message.SessionId );
                    return await submitVerifiedForm( message, ct, page );
                }

                throw new ArgumentOutOfRangeException();
            case "cancel":
                _logger.Debug( "Cancel form requested for page {pageId} and session {sessionId}", page.Id, message.SessionId );
                return await cancelForm( message, page, ct );
            default:
                throw new ArgumentOutOfRangeException();
        }

    }

    private string getSessionId()
    {
        return _accessor.HttpContext!.GetSessionId();
    }

    private async Task<SubmitResultModel> cancelForm( SubmitFormRequest message, IFormsPage page, CancellationToken cancellationToken )
    {
        // The session id here comes from the posted form field, not from the HTTP session, and an
        // unparsable value throws before anything is deleted.
        Guid sessionId = this.getSessionId( message );
        _logger.Debug( "Removing data, discarding session {sessionId}", sessionId );
        await _sessionService.Delete( sessionId,
                                      page is ILinkedFormsPage linked ? linked.Page.Id : page.Id,
                                      cancellationToken );

        var results = new SubmitResultModel { Deleted = true };
        
        return results;
    }

    /// <summary>
    /// Returns null for a disabled page, returns public linked pages without any permission check,
    /// and otherwise requires the view operation on the base page, throwing
    /// UnauthorizedAccessException when it is denied.
    /// </summary>
    private IFormsPage guardPage( string pageId, IPrincipal user )
    {
        var page = _pageLocator.GetPage( pageId );

        if( !page.Enabled ) { return null; }

        if( isPublicLinked( page, out ILinkedFormsPage linked ) ) { return page; }

        if( _authz.Authorize( user, FormsResource.ForPage( page.GetBasePage().Id ), "http://webapps.prirator.com/authorization/operations/forms/page#view" ) ) { return page; }

        throw new UnauthorizedAccessException();
    }

    private bool isPageManager( string pageId )
    {
        // An anonymous or missing principal is never a manager, so the create permission is only
        // checked for authenticated users.
        if( _user == null || !_user.Identity.IsAuthenticated ) { return false; }

        return _authz.Authorize( _user, FormsResource.ForPage( pageId ), "http://webapps.prirator.com/authorization/operations/forms/page#create" );
    }

    private static bool isPublicLinked( IFormsPage page, out ILinkedFormsPage linked )
    {
        linked = null;

        // Only a linked page whose link is public qualifies; the out value stays null in every
        // other case.
        if( page is ILinkedFormsPage l && l.Link.IsPublic )
        {
            linked = l;

            return true;
        }

        return false;
    }

    private async Task<SubmitResultModel> submitVerifiedForm( SubmitFormRequest message, CancellationToken cancellationToken, IFormsPage page )
    {
        // message.FormId must have a value here, since .Value throws on a null FormId; the user id
        // comes from the request and the session id from the HTTP context.
        Guid submissionId = await _mediator.Send( new SubmitFormCommand( message.FormId.Value, message.User.GetUserId(), this.getSessionId() ), cancellationToken );
        _logger.Information( "Form successfully submitted with submission {submissionId}", submissionId );

        SubmitResultModel submission = await waitForSubmission( submissionId, cancellationToken );

        // If the submission is completed then clean up the session from the session repository
        if( submission.Error.IsNullOrWhitespace() )
        {
            // message.SessionId is parsed with Guid.Parse, so a non-Guid value throws after the
            // form has already been submitted.
            await removeSession( Guid.Parse( message.SessionId ), page, cancellationToken );
        }

        return submission;
    }

    private async Task<SubmitResultModel> submitFormVerification( SubmitFormRequest message, CancellationToken cancellationToken,  IFormsPage page )
    {
        Guid sessionId = this.getSessionId( message );
        // Posted values are written to the session first, so the form that updateOrCreate binds
        // carries the latest metadata.
        await this.updateSession( page, sessionId, message, cancellationToken );

        var formId = await updateOrCreate( sessionId, page, cancellationToken );
        var resultModel = new SubmitResultModel();
        try
        {
            // The verification email step is the only call in this class whose failure becomes an
            // error in the result instead of an exception.
            resultModel.VerificationEmailAddress = await _mediator.Send( new SendVerificationEmailRequest( formId, page.Id, sessionId ) );
            // SavedId is set after the email call, so a failed send returns only the error and no
            // saved id.
            resultModel.SavedId = formId.ToString( "D" );
        } catch( Exception ex )
        {
            _logger.Error( ex, $"An error occured when attempting to send a verification email for session: {sessionId}" );
            resultModel.Error = ex.Message;
        }
        return resultModel;
    }

    private async Task<SubmitResultModel> submitForm( SubmitFormRequest message, CancellationToken cancellationToken, IFormsPage page )
    {
        Guid sessionId = this.getSessionId( message );
        // Same preparation as the verification path: metadata into the session, then the session
        // bound to a form, before the form is submitted.
        await this.updateSession( page, sessionId, message, cancellationToken );

        var formId = await updateOrCreate( sessionId, page, cancellationToken );

        Guid submissionId = await _mediator.Send( new SubmitFormCommand( formId, message.User.GetUserId(), this.getSessionId() ), cancellationToken );
        _logger.Information( "Form successfully submitted with submission {submissionId}", submissionId );

        SubmitResultModel submission = await waitForSubmission( submissionId, cancellationToken );

        // If the submission is completed then clean up the session from the session repository
        if( submission.Error.IsNullOrWhitespace() )
        {
            // A session is removed only when the polled result has no error, so a timed out or
            // failed submission keeps its session data.
            await this.removeSession( sessionId, page, cancellationToken );
        }

        return submission;
    }

    private async Task<SubmitResultModel> waitForSubmission( Guid submissionId, CancellationToken cancellationToken )
    {
        // Stays null if polling is cut short; the catch blocks return before it is read.
        ISubmission submission = null;
        try
        {
            // Using Polly only here as the submission has already succeeded at this point. We'll just wait until we have something.
            // There's no real hurry as the session will keep checking the server. But if the server is overly busy
            // it's better to not bog it down even more, we'll slow down the retry each time by spacing it out. (making it even slower overall)
            // We only continue until either we get a response or Polly decides to cancel it after a 30 seconds.
            submission = await Policy.TimeoutAsync( TimeSpan.FromSeconds( 30 ) )
                                     .ExecuteAsync( async timeoutCt => await Policy.HandleResult<ISubmission>( s =>
                                                                                       s == null
                                                                                       || s.Status == SubmissionStatus.InProgress
                                                                                       || s.Status == SubmissionStatus.Open )
                                                                                   .WaitAndRetryForeverAsync( i => TimeSpan.FromMilliseconds( 100 * i ) )
                                                                                   .ExecuteAsync( async retryCt =>
                                                                                                  {
                                                                                                      var session = await _mediator.Send( new SubmissionQuery( submissionId ), retryCt );
                                                                                                      return session;
                                                                                                  }, timeoutCt ), cancellationToken );
        } catch( TimeoutRejectedException )
        {
            // Only the outer timeout ends up here; any other exception, including a cancellation
            // of the caller's token, falls to the general catch below.
            _logger.Error( "Form submission request timed out waiting for submission status" );
            return new SubmitResultModel
                   {
                       SubmissionId = submissionId.ToString(), Error = "Submission timeout. Please try again"
                   };
        } catch( Exception e )
        {
            _logger.Error( e, "Form submission {submissionId} request failed", submissionId );
            return new SubmitResultModel
                   {
                       SubmissionId = submissionId.ToString(), Error = "Internal Error has occurred"
                   };
        }

        // A submission in any state other than Failed, once polling ends, is reported as a success
        // with just its id.
        var completedModel = await getSubmissionModel( submission );
        return completedModel;
    }

    private async Task<SubmitResultModel> getSubmissionModel( ISubmission submission )
    {
        if( submission.Status == SubmissionStatus.Failed )
        {
            // For a failed submission with a payment, the payment and its transaction are looked
            // up to build a more specific message; if any link is missing or the response did not
            // report a failure, the generic failure message is used.
            if( submission.PaymentId.HasValue )
            {
                var paymentModel = await _mediator.Send( new PaymentQuery( submission.PaymentId.Value ) );
                if( paymentModel != null && paymentModel.TransactionId != Guid.Empty )
                {
                    var transaction = await _mediator.Send( new GetTransactionQuery( paymentModel.TransactionId ) );
                    if( transaction != null )
                    {
                        // Response?.Success == false is true only when a response exists and
                        // reports failure; a null response or a null Success gives the generic
                        // message.
                        if( transaction.Response?.Success == false )
                        {
                            return new SubmitResultModel
                                   {
                                       Error = $"Payment Failed ({transaction.Response.ResponseCode}) - {transaction.Response.Message ?? "(No Provider Message)"}",
                                       SubmissionId = submission.Id.ToString()
                                   };
                        }
                    }
                }
            }

            return new SubmitResultModel { SubmissionId = submission.Id.ToString(), Error = "Submission failed"};
        }

        return new SubmitResultModel { SubmissionId = submission.Id.ToString() };
    }

    private async Task<Guid> updateOrCreate( Guid sessionId, IFormsPage page, CancellationToken cancellationToken )
    {
        // The session is looked up under the target page id for linked pages but the form is
        // created and read under page.Id, so both keys must stay as they are for lookups to match.
        IFormSession session = await _sessionService.GetSession( sessionId, page is ILinkedFormsPage linked ? linked.Page.Id : page.Id, cancellationToken );
        // An existing form on the session is reused, so repeated saves and submits of one session
        // update the same form instead of creating another each time.
        Guid         formId  = session.FormId ?? await createForm( page.Id, null, cancellationToken );

        // Persist records the form id on the session, which is what lets the next call reuse it
        // through session.FormId.
        await _sessionService.Persist( session.Id, formId, page is ILinkedFormsPage l ? l.Page.Id : page.Id, cancellationToken );

        await this.updateContact( page, formId, cancellationToken );

        return formId;
    }

    /// <summary>
    /// Picks the contact in order: a non-blank email from the metadata field named by the page's
    /// contact settings, otherwise the authenticated user, otherwise no contact is assigned.
    /// </summary>
    private async Task updateContact( IFormsPage page, Guid formId, CancellationToken cancellationToken )
    {
        var sourceField = page.Sessions.Contact;
        if( sourceField != null && !sourceField.EmailSource.IsNullOrWhitespace() )
        {
            var form        = await _formStorage.GetForm( formId, page.Id, cancellationToken );
            var metadata    = form.Metadata;
            var field       = metadata[sourceField.EmailSource];

            // Only a single-valued item with a non-blank value counts; a multi-valued item or a
            // blank email falls through to the user check.
            if( field is SingleMetadataItem item && !item.Value.IsNullOrWhitespace() )
            {
                await _mediator.Send( AssignFormContactCommand.FromExternal( formId, item.Value ), cancellationToken );
                return;
            }
        }

        if( _user.Identity.IsAuthenticated )
        {
            await _mediator.Send( AssignFormContactCommand.FromInternal( formId, _user.GetUserId() ), cancellationToken );
        }
    }

    private async Task removeSession( Guid sessionId, IFormsPage page, CancellationToken cancellationToken )
    {
        // Uses the same target page id rule as the other session calls, so it removes exactly the
        // session that updateSession wrote to.
        await _sessionService.Delete( sessionId, page is ILinkedFormsPage linked ? linked.Page.Id : page.Id, cancellationToken );
    }

    private Guid? getTemplateId( SubmitFormRequest message )
    {
        // An absent field gives an empty StringValues and a null id; a value that is present but
        // not a Guid throws ArgumentException.
        StringValues templateId = message.Form["norvetra.templateId"];
        if( !templateId.Any() )
        {
            return null;
        }

        if( !Guid.TryParse( templateId, out Guid id ) )
        {
            throw new ArgumentException();
        }

        return id;
    }

    private Guid getSessionId( SubmitFormRequest message )
    {
        // The posted session id is required: a missing or non-Guid value throws ArgumentException
        // before any session work starts.
        StringValues sessionId = message.Form["norvetra.sessionId"];

        if( !Guid.TryParse( sessionId, out Guid id ) )
        {
            throw new ArgumentException();
        }

        return id;
    }

    private async Task<SubmitResultModel> saveForm( SubmitFormRequest message, CancellationToken cancellationToken, IFormsPage page )
    {
        // Pages without saving enabled answer a save request with 400 Bad Request instead of
        // creating a form.
        if( !page.Sessions.EnableSaving )
        {
            throw new HttpResponseException( HttpStatusCode.BadRequest, "Invalid form action" );
        }

        var sessionId = this.getSessionId( message );
        await this.updateSession( page, sessionId, message, cancellationToken );

        // Load the session and create the form
        IFormSession session = await _sessionService.GetSession( sessionId, page is ILinkedFormsPage linked ? linked.Page.Id : page.Id, cancellationToken );

        // A missing session throws here, before updateOrCreate would dereference it.
        if( session == null )
        {
            throw new Exception( "Failed to read session" );
        }

        Guid formId = await this.updateOrCreate( sessionId, page, cancellationToken );

        // After saving, the session is deleted and the caller keeps only the returned form id,
        // with the form holding the saved data.
        await _sessionService.Delete( sessionId, page is ILinkedFormsPage l ? l.Page.Id : page.Id, cancellationToken );

        return new SubmitResultModel { SavedId = formId.ToString( "D") };
    }

    private async Task<Guid> createForm( string pageId, Guid? campaignId, CancellationToken cancellationToken )
    {
        Guid formId = await _mediator.Send( new CreateFormCommand( pageId, campaignId ), cancellationToken );
        await _formStorage.CreateForm( formId, pageId, cancellationToken );

        return formId;
    }

    private async Task updateSession( IFormsPage page, Guid sessionId, SubmitFormRequest message, CancellationToken cancellationToken )
    {
        _logger.Debug( "Updating form session metadata" );
        // The metadata is built from the posted form values against the page's field definitions.
        var metadata = await this.getFormMetadata( message, page, cancellationToken );

        // We need to do some post work for signature fields
        await processSignature( page.Fields, metadata, sessionId, page is ILinkedFormsPage linked ? linked.Page.Id : page.Id, cancellationToken );

        await _sessionService.UpdateMetadata( sessionId, metadata, page is ILinkedFormsPage l ? l.Page.Id : page.Id, cancellationToken );
        _logger.Debug( "Session {sessionId} updated", sessionId );
    }

    private async Task processSignature( IEnumerable<Field> fields, IMetadataCollection metadata, Guid sessionId, string pageId, CancellationToken cancellationToken )
    {
        _logger.Debug( "Processing signature fields" );
        // We need to check the immediate fields as well as the nested ones
        foreach( Field field in fields.OfType<SignatureField>() )
        {
            // Each signature field is looked up by its field name; items that are missing or not
            // single-valued are skipped.
            IMetaDataItem item = metadata[field.FieldName];

            if( item is SingleMetadataItem singleItem )
            {
                var attr = singleItem.Attributes.FirstOrDefault( a => a.Key == "path" );
                if( attr == null )
                {
                    continue;
                }

                if( !attr.Value.IsNullOrWhitespace() )
                {
                    Guid id;
                    // The stream is closed at the end of the using block, before the file is
                    // deleted below.
                    using( Stream ms = _filesystem.FileStream.Create( attr.Value, System.IO.FileMode.Open ) )
                    {
                        // add the file as a session attachment
                        id = await _sessionService.AddAttachment( sessionId, "signature.png", ms, pageId, cancellationToken );
                    }
                    // The signature file is removed from disk only after it has been copied into
                    // the session as an attachment.
                    _filesystem.File.Delete( attr.Value );

                    // Swap out the metadata path for an attahcmentId
                    singleItem.Attributes.Add( new MetaDataItemAttribute( "attachmentId", id.ToString() ) );
                    // The path attribute is replaced by the attachment id, so a later pass over
                    // the same metadata finds no path and does not attach the file again.
                    singleItem.Attributes.Remove( attr );
                }
            }
        }

        // Fields nested in page separators are handled by recursion, at any depth, with the same
        // metadata collection and session.
        foreach( PageSeperator sep in fields.OfType<PageSeperator>() )
        {
            await this.processSignature( sep.Fields, metadata, sessionId, pageId, cancellationToken );
        }
    }

    private Task<IMetadataCollection> getFormMetadata( SubmitFormRequest message, IFormsPage page, CancellationToken ct )
    {
        // The metadata comes from the values submitted with the form request
        return _metadataFactory.From( message.Form, page.Fields, ct );
    }

    private async Task<SubmitResultModel> saveTemplate( SubmitFormRequest message, CancellationToken ct,
                                                        IFormsPage        page,    Guid         templateId )
    {
        // first, load the template and check its valid.
        // for now, we'll just make a basic check that the user is owner of the template
        // as this page doesn't really require much security.
        var template = await _formTemplateService.LoadTemplate( page.Id, templateId );
        // The template owner is matched case-insensitively against the current user; anyone else
        // must pass the page manager check.
        if( !string.Equals( template.UserId, _user.GetUserId(), StringComparison.InvariantCultureIgnoreCase ) && !isPageManager( page.Id ) )
        {
            _logger.Warning( "Unable to edit template for another user" );
            throw new UnauthorizedAccessException( "You don't have permission to edit this template" );
        }

        // Template saves build metadata the same way as form saves but skip signature processing
        // and never touch the session.
        var metadata = await this.getFormMetadata( message, page, ct );

        // At this point the template has been updated
        await _formTemplateService.UpdateTemplateMetadata( page.Id, templateId, metadata );
        return new SubmitResultModel
               {
                   TemplateId = templateId.ToString()
               };
    }

    private static string getFormAction(SubmitFormRequest message)
    {
        // The explicit cast gives null when the action field is missing, which sends Handle to its
        // default case.
        return (string)message.Form["norvetra.action"];
    }
}
