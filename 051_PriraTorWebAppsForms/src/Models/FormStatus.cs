using System;

namespace PriraTor.WebApps.Forms.Models;

/// <summary>
/// Older status set using Processing and Processed instead of the approval and delete states.
/// </summary>
[Obsolete("Use Forms.ReadModel.Dtos.FormStatus instead.")]
public enum FormStatus
{
    Saved,
    Submitting,
    Submitted,
    Held,
    Processing,
    Processed,
    // The web app's name (089's form page) for a form end users may open again: a saved one.
    Open = Saved
}
