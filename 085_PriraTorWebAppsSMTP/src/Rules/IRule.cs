/*
 * A named, described rule pairing its conditions with one action, identified by a Guid.
 */
using System;

namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IRule
    {
        IConditions Conditions { get; set; }
        IAction Action { get; set; }
        Guid Id { get; set; }
        string Description { get; set; }
        string Name { get; set; }
    }
}
