/*
 * A rule's conditions, plus whether all or any must match.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IConditions : IEnumerable<ICondition>
    {
        MatchOperator Operator { get; }
    }
}
