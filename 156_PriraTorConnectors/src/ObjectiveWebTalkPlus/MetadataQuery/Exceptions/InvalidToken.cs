/*
 * Exception for an unexpected metadata-query token, reporting its raw text, character position and
 * the expected token.
 */
namespace PriraTor.Connectors.ObjectiveWebTalkPlus.MetadataQuery.Exceptions
{
    using System;
    using Models;

    public class InvalidToken : Exception
    {
        public InvalidToken(TokenMatch token, string expected_token): base($"Invalid token {token.RawText} at character position {token.CharPosition}, expected {expected_token}")
        { }
    }
}
