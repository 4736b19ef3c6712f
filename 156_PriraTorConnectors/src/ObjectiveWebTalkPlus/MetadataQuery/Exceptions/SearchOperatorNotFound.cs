/*
 * Exception for an unknown search operator name, which is kept in OperatorName and included in the
 * message.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Exceptions
{
    using System;

    public class SearchOperatorNotFound : Exception
    {
        public string OperatorName { get; }
        public SearchOperatorNotFound(string operator_name) : base($"Could not find search operator '{operator_name}'")
        {
            OperatorName = operator_name;
        }
    }
}
