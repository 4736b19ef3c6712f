namespace PriraTor.WebApps.Forms.EF.Model;

/// <summary>
/// Status column of the Submissions read table (the forms domain's submission states).
/// </summary>
public enum SubmissionStatus
{
    Created,
    Running,
    Successful,
    Failed
}

/// <summary>
/// Status column of the FormOutputs read table (the forms domain's output states).
/// </summary>
public enum FormOutputStatus
{
    Created,
    Running,
    Successful,
    Failed
}

/// <summary>
/// Status column of the Payments read table (the forms domain's payment states).
/// </summary>
public enum PaymentStatus
{
    Created,
    Running,
    Failed,
    Successful
}
