using MediatR;

namespace PriraTor.WebApps.App.Forms.Commands;

/// <summary>
/// A command to start a submission.
/// </summary>
public class StartSubmissionCommand : IRequest
{
    /// <summary>
    /// Constructs a new instance of <see cref="StartSubmissionCommand"/>.
    /// </summary>
    /// <param name="submissionId">The ID of the submission to start.</param>
    public StartSubmissionCommand(Guid submissionId)
    {
        SubmissionId = submissionId;
    }
    
    /// <summary>
    /// The ID of the submission to start.
    /// </summary>
    public Guid SubmissionId { get; }

    /// <summary>
    /// Both IDs are optional and stay null unless the caller sets them.
    /// </summary>
    public Guid? CorrelationId { get; set; }
    public Guid? CausationId { get; set; }
}
