/*
 * Method call node made of a name and a parameter group; RawValue rebuilds the call text, and the
 * explicit TokenSets implementation lets the extractors recurse into the parameters.
 */
using System.Collections.Generic;

namespace PriraTor.Data.Parsing
{
    public class SqlTreeMethodToken : SqlToken, ISqlTreeGroupToken
    {
        /// <summary>
        /// RawValue reads the name each time, so a changed name appears in the rebuilt text.
        /// </summary>
        public string MethodName { get; set; }
        public SqlTreeTokenGroup MethodParams { get; }

        public SqlTreeMethodToken(string method_name, SqlTreeTokenGroup method_params)
        {
            MethodName = method_name;
            MethodParams = method_params;
        }

        public override string RawValue
        {
            get { return (MethodName + MethodParams.RawValue); }
        }

        IList<SqlTreeTokenSet> ISqlTreeGroupToken.TokenSets 
        {
            get { return MethodParams.TokenSets; }
        }
    }

    /// <summary>
    /// Common view of nodes that hold comma-separated token sets, which the extractors use to
    /// recurse.
    /// </summary>
    public interface ISqlTreeGroupToken
    {
        IList<SqlTreeTokenSet> TokenSets { get; }
        string RawValue { get; }
    }
}
