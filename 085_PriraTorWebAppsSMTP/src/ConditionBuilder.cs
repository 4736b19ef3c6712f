/*
 * Collects conditions and a match operator through chained calls, then wraps them as an
 * IConditions set that can be enumerated and that reports whether its conditions combine with And
 * or Or. Calls can come in any order before Instance is read, and the operator defaults to Or.
 */
using PriraTor.WebApps.SMTP.Rules;
using System.Collections;
using System.Collections.Generic;

namespace PriraTor.WebApps.SMTP;

internal class ConditionBuilder
{
    /// <summary>
    /// Each set that is built gets this same list by reference, so conditions added after Instance
    /// is read also appear in sets already built.
    /// </summary>
    private readonly List<ICondition> _conditons = new List<ICondition>();
    private MatchOperator _operator = MatchOperator.Or;

    public ConditionBuilder Add(ICondition condition)
    {
        _conditons.Add(condition);
        return this;
    }

    public ConditionBuilder AsOr()
    {
        _operator = MatchOperator.Or;
        return this;
    }

    public ConditionBuilder AsAnd()
    {
        _operator = MatchOperator.And;
        return this;
    }

    public IConditions Instance => createInstance();

    private IConditions createInstance()
    {
        return new ConditionSet(_operator, _conditons);
    }

    class ConditionSet : IConditions
    {
        private readonly IEnumerable<ICondition> _conditions;

        public ConditionSet(MatchOperator @operator, IEnumerable<ICondition> conditions)
        {
            Operator = @operator;
            _conditions = conditions;
        }

        public IEnumerator<ICondition> GetEnumerator()
        {
            return _conditions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public MatchOperator Operator { get; }
    }
}
