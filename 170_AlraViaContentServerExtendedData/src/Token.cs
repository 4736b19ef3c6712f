/*
 * Pairs a token kind with its raw source text, quotes and prefixes included.
 */
namespace AlraVia.ContentServer.ExtendedData;

internal record Token(TokenTypes Type, string Value);
