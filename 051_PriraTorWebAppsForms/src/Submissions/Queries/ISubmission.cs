/*
 * A query view of a submission: its id, timestamp, user, form, status, and an optional settable
 * payment id.
 */
using System;
using PriraTor.WebApps.Forms.Domain.Entities;
using PriraTor.WebApps.Forms.Models;

namespace PriraTor.WebApps.Forms.Submissions.Queries;

public interface ISubmission
{
    public Guid Id { get; }
    
    public DateTimeOffset Timestamp { get; }
    
    public string User { get; }

    FormModel Form { get; }

    SubmissionStatus Status { get; }
    
    Guid? PaymentId { get; set; }
}
