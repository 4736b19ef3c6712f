/*
 * A query view of a form: its id, token, page, submission, and a settable contact.
 */
using System;
using PriraTor.WebApps.Forms.Models;

namespace PriraTor.WebApps.Forms.Submissions.Queries;

public interface IForm
{
    public Guid Id { get; }
    
    public string Token { get; }

    string PageId { get; }
    
    public SubmissionModel Submission { get; }
    
    public FormContactModel Contact { get; set; }
}
