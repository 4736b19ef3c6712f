using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to complete a submission.
/// </summary>
public class CompleteSubmissionCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="CompleteSubmissionCommand"/>. 
    /// </summary>
    public CompleteSubmissionCommand(Guid submissionId)
    {
        // SubmissionId has a public setter, so it can be changed after construction, unlike most
        // commands here.
        SubmissionId = submissionId;
    }
    
    /// <summary>
    /// The ID of the submission being completed.
    /// </summary>
    public Guid SubmissionId { get; set; }
}
