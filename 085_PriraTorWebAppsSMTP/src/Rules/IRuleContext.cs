/*
 * Holds the sequence of rules an executor applies to a message.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IRuleContext
    {
        IEnumerable<IRule> Rules { get; set; }
    }
}
