/*
 * Profiling request: the profile user action and an email redirect flag.
 */
using PriraTor.Kfis.Managers;

namespace PriraTor.Core.Jobs.Managers
{
    public class JobProfileOptions
    {
        public IProfileUserAction UserAction { get; set; }

        public bool RedirectToEmail { get; set; }
    }
}
