/*
 * Models a form submission as event-sourced state with a status life cycle. Submit moves Saved to
 * Submitting, and then Submitted() reaches Submitted or SubmitFailed returns to Saved. A submitted
 * form can be held and released, rejected back to Saved, or approved in two steps through
 * Approving to Approved. Each public method checks Status or another field and then calls Apply,
 * while the handlers registered in registerEvents change the state. Campaign assignment and
 * contact details change through their own events without checking Status.
 */
using System.Security.Principal;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Forms.Domain.Events;
using PriraTor.WebApps.Forms.Domain.Events.Form;

namespace PriraTor.WebApps.Forms.Domain.Entities;

public class Form : AggregateRoot<IDomainEvent>
{
    /// <summary>
    /// Id and versions are reset before the handlers are registered. The private constructor chains
    /// here so the handlers exist before FormCreated is applied.
    /// </summary>
    public Form()
        : base((Serilog.ILogger)null!)
    {
        Id = Guid.Empty;
        Version = 0;
        EventVersion = 0;
        registerEvents();
    }


    /// <summary>
    /// The verification token is always a new GUID string, never supplied by the caller.
    /// </summary>
    private Form(Id<Form> id, string token, string pageId, string? email = null, string? userId = null) : this()
    {
        Apply(new FormCreated(id, pageId, token, Guid.NewGuid().ToString(), email, userId));
    }

    /// <summary>
    /// Set by FormRejected and cleared only when a later submission reaches FormSubmitted, so it
    /// survives Submit and a failed submission.
    /// </summary>
    public Rejection? Rejection { get; private set; }
    
    /// <summary>
    /// Set when submission starts and kept afterwards, because Reject and RejectFinalisedForm need
    /// it to name the rejected submission.
    /// </summary>
    public Guid? SubmissionId { get; private set; }
    
    /// <summary>
    /// The form Campaign Id, as the id of the campaign it has been assigned to
    /// </summary>
    public Id<Campaign>? CampaignId { get; private set; }


    public FormStatus Status { get; private set; }

    /// <summary>
    /// The PageId related to this form
    /// </summary>
    public string? PageId { get; private set; }

    /// <summary>
    /// The userid related to this form
    /// </summary>
    public IPrincipal? UserId { get; private set; }
    
    public Held? Held { get; private set; }
    
    public string? Token { get; private set; }
    
    public string? VerificationToken { get; private set; }


    private void registerEvents()
    {
        Handle<FormCreated>(onCreated);
        Handle<FormSubmitting>(onSubmit);
        Handle<FormSubmitted>(onSubmitted);
        Handle<FormAssignedToCampaign>(assigned => CampaignId = assigned.CampaignId);
        Handle<FormUnassignedFromCampaign>(unassigned => CampaignId = null);
        Handle<FormPutOnHold>(onPutOnHold);
        Handle<HoldOnFormReleased>(onHoldReleased);
        Handle<FormDeleted>(_ => Status = FormStatus.Deleted);
        Handle<FormRejected>(onFormRejected);
        Handle<FormApproving>(_ => Status = FormStatus.Approving);
        Handle<FormApproved>(_ => Status = FormStatus.Approved);
        Handle<FormContactChanged>(onFormContactChanged);
        Handle<FormContactRemoved>(_ => Contact = null);
        Handle<FormSubmissionFailed>(onFormSubmissionFailed);
    }

    private void onFormSubmissionFailed(FormSubmissionFailed e)
    {
        Status = FormStatus.Saved;
    }

    private void onFormContactChanged(FormContactChanged e)
    {
        Contact = new FormContact()
        {
            Email = e.Email, 
            UserId = e.UserId
        };
    }

    /// <summary>
    /// Returning to Saved lets the form be submitted again, while Rejection keeps the rejected
    /// submission id.
    /// </summary>
    private void onFormRejected(FormRejected e)
    {
        Rejection = new Rejection(){Submission = e.SubmissionId, Comment = e.Comments};
        Status = FormStatus.Saved;
    }

    private void onSubmitted(FormSubmitted _)
    {
        Status = FormStatus.Submitted;
        Rejection = null;
    }

    private void onSubmit(FormSubmitting e)
    {
        Status = FormStatus.Submitting;
        SubmissionId = e.SubmissionId;
    }

    /// <summary>
    /// A release returns to Submitted because Hold accepts only submitted forms.
    /// </summary>
    private void onHoldReleased(HoldOnFormReleased _)
    {
        Held = null;
        Status = FormStatus.Submitted;
    }

    private void onPutOnHold(FormPutOnHold e)
    {
        Held = new Held(){By = e.UserId, Comment = e.Comment};
        
        Status = FormStatus.Held;
    }

    private void onCreated(FormCreated e)
    {
        Id = e.FormId;
        PageId = e.PageId;
        Token = e.Token;
        VerificationToken = e.VerificationToken;
        Status = FormStatus.Saved;
        // A contact is built only when an email or user id was given; otherwise Contact stays
        // null.
        if (e.Email != null || e.UserId != null)
            Contact = new FormContact() { Email = e.Email, UserId = e.UserId };
    }

    public static Form Create(string pageId, string token, string? email = null, string? userId = null)
    {
        return new Form(Id<Form>.New(), token, pageId, email, userId);
    }

    /// <summary>
    /// The second step of submission: valid only while Submitting, it moves the form to Submitted.
    /// </summary>
    public void Submitted()
    {
        if (Status == FormStatus.Submitting)
        {
            Apply(new FormSubmitted());
            return;
        }
        
        throw new InvalidOperationException("Form not currently being submitted");
    }
    
    /// <summary>
    /// The alternative second step: it returns a Submitting form to Saved so it can be submitted
    /// again.
    /// </summary>
    public void SubmitFailed()
    {
        if (Status == FormStatus.Submitting)
        {
            Apply(new FormSubmissionFailed());
            return;
        }
        
        throw new InvalidOperationException("Form not currently being submitted");
    }

    /// <summary>
    /// Switching campaigns emits two events. With CampaignId A, assigning B raises
    /// FormUnassignedFromCampaign(A) and then FormAssignedToCampaign(B). Assigning A again raises
    /// nothing, and an unassigned form gets only the assign event.
    /// </summary>
    public void AssignToCampaign(Id<Campaign> id)
    {
        if(CampaignId != null && id.Equals(CampaignId.Value))
            return; // already matching state

        
        if (CampaignId != null)
        {
            Apply(new FormUnassignedFromCampaign(CampaignId.GetValueOrDefault()));
        }
        
        Apply(new FormAssignedToCampaign(id));
    }
    
    public void ReleaseHold()
    {
        if (Status != FormStatus.Held)
            throw new InvalidOperationException("Only forms on hold can be released");

        Apply(new HoldOnFormReleased());
    }
    
    public void Hold(string user)
    {
        if (Status != FormStatus.Submitted)
            throw new InvalidOperationException("Only submitted forms can he put on hold");

        Apply(new FormPutOnHold(user));
    }

    /// <summary>
    /// The guard matches CanSubmit, so only a Saved form can start submitting.
    /// </summary>
    public void Submit(Guid submissionId)
    {
        if (Status != FormStatus.Saved)
            throw new InvalidOperationException("Form cannot be submitted, as it is not in a submit-able state");
        
        Apply(new FormSubmitting(submissionId));
    }

    /// <summary>
    /// Deletion is refused for deleted, held and approved forms. Every other status, including
    /// Submitting and Approving, can be deleted.
    /// </summary>
    public void Delete(string userId)
    {
        switch (Status)
        {
            case FormStatus.Deleted:
                throw new InvalidOperationException("Form already deleted");
            case FormStatus.Held:
                throw new InvalidOperationException("Form has been held. Release before deleting");
            case FormStatus.Approved:
                throw new InvalidOperationException("Form already submitted");
            default:
                Apply(new FormDeleted(userId));
                break;
        }
    }

    /// <summary>
    /// Only a Submitted form can be rejected, and it also needs the SubmissionId that the rejection
    /// event carries.
    /// </summary>
    public void Reject(string userId, string? comment = null)
    {
        if (Status != FormStatus.Submitted)
            throw new InvalidOperationException("Only submitted forms can be rejected");
        
        if (SubmissionId == null)
            throw new InvalidOperationException("SubmissionId not set to be rejected");
        
        Apply(new FormRejected(SubmissionId.Value, userId){Comments = comment});
    }
    
        
    /// <summary>
    /// Works like Reject but for an Approved form, sending it back to Saved.
    /// </summary>
    public void RejectFinalisedForm(string userId, string? comment = null)
    {
        if (Status != FormStatus.Approved)
            throw new InvalidOperationException("Only approved forms can be rejected");
        
        if (SubmissionId == null)
            throw new InvalidOperationException("SubmissionId not set to be rejected");
        
        Apply(new FormRejected(SubmissionId.Value, userId){Comments = comment});
    }

    /// <summary>
    /// The first approval step moves a Submitted or Held form to Approving. Approved must be called
    /// afterwards to finish.
    /// </summary>
    public void Approve(string userId)
    {
        switch (Status)
        {
            case FormStatus.Submitted:
            case FormStatus.Held:
                approving(userId);
                break;
            default:
                throw new InvalidOperationException("Form is not in an approval state");
        }
    }

    /// <summary>
    /// Completes the approval started by Approve; the user id is optional here.
    /// </summary>
    public void Approved(string? userId = null)
    {
        if (this.Status != FormStatus.Approving)
            throw new InvalidOperationException("Form cannot finish approving if not already started");
        
        Apply(new FormApproved(userId));
    }
    
    private void approving(string userId)
    {
        Apply(new FormApproving(userId));
    }
    
    public void UnassignFromCampaign()
    {
        if (CampaignId == null)
            throw new InvalidOperationException("Form not assigned to campaign");
        
        Apply(new FormUnassignedFromCampaign(CampaignId!.Value));
    }
    
    public FormContact? Contact { get; set; }

    /// <summary>
    /// Each overload replaces Contact as a whole. An external user gives a contact with only Email,
    /// so any earlier UserId is dropped.
    /// </summary>
    public void UseContact(ExternalUser user)
    {
        Apply(new FormContactChanged{
            Email= user.Email
        });
    }

    /// <summary>
    /// An internal user gives a contact with only UserId, dropping any earlier Email.
    /// </summary>
    public void UseContact(InternalUser user)
    {
        Apply(new FormContactChanged()
        {
            UserId = user.Id
        });
    }

    /// <summary>
    /// Does nothing when there is no contact, so no redundant FormContactRemoved event is raised.
    /// </summary>
    public void RemoveContact()
    {
        if (Contact == null)
            return; // already matches stated
        
        
        Apply(new FormContactRemoved());
    }

    public bool CanSubmit()
    {
        return this.Status == FormStatus.Saved;
    }
}

/// <summary>
/// Wraps an email so the UseContact overloads can tell external contacts from internal ones.
/// </summary>
public class ExternalUser
{
    public ExternalUser(string email)
    {
        Email = email;
    }

    public string Email { get; set; }
}
