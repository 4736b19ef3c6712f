/*
 * Fills document identifier placeholders, namely the unique document ID, the unique daily ID, a
 * hex-formatted form of the unique ID and the server-allocated ID, from a required
 * DocumentIdentifiers object. Identifier values are fetched at each call, not cached. The hex
 * forms are recognised by prefix, and padding is taken from how far the placeholder text runs past
 * the bare pattern. GetDefinitions publishes the short codes and the scopes in which they are
 * valid.
 */
using PriraTor.Documents;
using PriraTor.Primitives.Formatting;
using PriraTor.Placeholders;
using System;
using System.Collections.Generic;

namespace PriraTor.Core.Documents.Placeholders;

public class DocumentIdentifierPlaceholderHandler : IPlaceholderHandler
{
    private readonly DocumentIdentifiers _documentIdentifiers;

    public DocumentIdentifierPlaceholderHandler(DocumentIdentifiers document_identifiers)
    {
        // The identifiers are mandatory here, unlike the batch handler, so GetValue can
        // dereference them without a null check.
        _documentIdentifiers = document_identifiers ?? throw new ArgumentNullException(nameof(document_identifiers));
    }

    public ReplaceResult GetValue(string placeholder_text,
                            string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "S14":
            case "(UNIQUE DOC ID)":
                {
                    var value = _documentIdentifiers.GlobalDocumentId?.GetValue();
                    return new ReplaceResult() { Value = value };
                }
            case "S21":
            case "(UNIQUE DAILY DOC ID)":
                {
                    var value = _documentIdentifiers.GlobalDocumentIdForDay?.GetValue();
                    return new ReplaceResult() { Value = value };
                }
            // Although default is written before the SERVERDOCID labels, a C# switch tests every
            // case label first, so this block runs only when no exact label matches.
            default:
            {
                    //handle the pattern matched values 
                    if (uppercase_placeholder_text.StartsWith("S14(HEX"))
                    {
                        // The pad is the number of characters beyond the 8-character "S14(HEX)".
                        // Example: "S14(HEX000)" has 11 characters, giving a pad of 3. The length
                        // comes from placeholder_text while the prefix test uses the uppercased
                        // text, which assumes both have equal length. Math.Max keeps a short
                        // "S14(HEX" at 0.
                        var pad = Math.Max(0,
                                            placeholder_text.Length - "S14(HEX)".Length);
                        var value = _documentIdentifiers.GlobalDocumentId?.GetValue();
                        // The ID text must parse as an Int32 for the hex formatting. A missing ID
                        // gives a null Value.
                        return new ReplaceResult() { Value = value == null ? null : Int32Formatting.ToHexPadded(Int32.Parse(value), pad) };
                    }
                    if (uppercase_placeholder_text.StartsWith("(UNIQUE DOC ID)(HEX"))
                    {
                        // This is the same calculation against the 20-character long form.
                        // Example: "(UNIQUE DOC ID)(HEX0000)" has 24 characters, giving a pad of
                        // 4.
                        var pad = Math.Max(0,
                                           placeholder_text.Length - "(UNIQUE DOC ID)(HEX)".Length);
                        var value = _documentIdentifiers.GlobalDocumentId?.GetValue();
                        return new ReplaceResult() { Value = value == null ? null : Int32Formatting.ToHexPadded(Int32.Parse(value), pad) };
                    }
                    break;
            }
            case "SERVERDOCID":
            case "(SERVER DOCUMENT ID)":
                // A null or empty server ID is treated as not handled and returns null, not an
                // empty replacement.
                if (!string.IsNullOrEmpty(_documentIdentifiers.ServerAllocatedId))
                {
                    return new ReplaceResult() { Value = _documentIdentifiers.ServerAllocatedId };
                }

                break;
        }
        return null;
    }

    public static IEnumerable<PlaceholderDefinition> GetDefinitions()
    {
        return new[] { new PlaceholderDefinition("S14",
                                               "Unique Doc ID",
                                               PlaceholderScopes.Script
                                             | PlaceholderScopes.Folder
                                             | PlaceholderScopes.Document),
                     new PlaceholderDefinition("S21",
                                               "Unique Daily Doc ID",
                                               PlaceholderScopes.Script
                                             | PlaceholderScopes.Folder
                                             | PlaceholderScopes.Document),
                     new PlaceholderDefinition("SERVERDOCID",
                                               "Server Document ID",
                                               PlaceholderScopes.Folder
                                             | PlaceholderScopes.Document)};
    }
}
