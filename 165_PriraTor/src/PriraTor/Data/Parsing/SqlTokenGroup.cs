/*
 * Token that joins its members' raw text with no separator; members are copied from the given
 * list, and Add appends more.
 */
using System.Collections.Generic;
using System.Linq;

namespace PriraTor.Data.Parsing
{
    public class SqlTokenGroup : SqlToken
    {
        private readonly List<SqlToken> _members;

        public SqlTokenGroup(IList<SqlToken> members)
        {
            _members = members.ToList();
        }

        public void Add(SqlToken member)
        {
            _members.Add(member);
        }

        public override string RawValue
        {
            get { return (string.Join(string.Empty, _members.Select(m => m.RawValue))); }
        }
    }
}
