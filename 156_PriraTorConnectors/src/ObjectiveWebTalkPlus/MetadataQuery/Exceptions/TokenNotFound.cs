/*
 * Exception whose message names a token that could not be found.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Exceptions
{
    using System;

    public class TokenNotFound : Exception
    {
        public TokenNotFound(string token_name): base($"Could not find {token_name}")
        { }

    }
}
