/*
 * Init-only options pairing an email-redirect flag with an optional profile user action.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Desktop.Jobs;

public class JobProfileOptions
{
    public bool RedirectToEmail { get; init; }

    public IProfileUserAction? UserAction { get; init; }
}
