/*
 * Supplies batch prefix, suffix, combined value and server-allocated ID for placeholders, reading
 * each from an optional BatchIdentifiers object at lookup time. Each value is fetched when
 * GetValue is called, so changes to the shared identifiers object show up in later lookups.
 * GetDefinitions lists the short codes with their display names and the scopes in which each may
 * appear.
 */
using PriraTor.Placeholders;
using System.Collections.Generic;

namespace PriraTor.Core.Documents.Placeholders;

public class BatchIdentifierPlaceholderHandler : IPlaceholderHandler
{
    /// <summary>
    /// May be null, because the constructor's argument defaults to null; every read below uses
    /// null-conditional access for that case.
    /// </summary>
    private readonly BatchIdentifiers _batchIdentifiers;

    public BatchIdentifierPlaceholderHandler(BatchIdentifiers batch_identifiers = null)
    {
        _batchIdentifiers = batch_identifiers;
    }

    public ReplaceResult GetValue(string placeholder_text,
                            string uppercase_placeholder_text)
    {
        switch (uppercase_placeholder_text)
        {
            case "S10":
            case "(BATCH PREFIX)":
                // With no identifiers this still returns a ReplaceResult whose Value is null, not
                // a null result, so the placeholder counts as handled.
                return new ReplaceResult() { Value = _batchIdentifiers?.Prefix };
            case "S11":
            case "(BATCH SUFFIX)":
            {
                // The suffix is fetched through IncrementingSuffix.GetValue on every lookup rather
                // than cached, so each call reflects that object's current state.
                var value = _batchIdentifiers?.IncrementingSuffix?.GetValue();
                return new ReplaceResult() { Value = value };
            }
            case "S12":
            case "(BATCH PREFIX + SUFFIX)":
                return new ReplaceResult() { Value = _batchIdentifiers?.Value };
            case "SERVERBATCHID":
            case "(SERVER BATCH ID)":
                // Unlike the other cases, a missing or empty server ID falls through to a null
                // result, so the placeholder is reported as not handled.
                if (!string.IsNullOrEmpty(_batchIdentifiers?.ServerAllocatedId))
                {
                    return new ReplaceResult() { Value = _batchIdentifiers?.ServerAllocatedId };
                }

                break;
        }
        return null;
    }


    /// <summary>
    /// SERVERBATCHID is the only entry without the Script scope; the long "(...)" spellings
    /// accepted by GetValue are not listed here.
    /// </summary>
    public static IEnumerable<PlaceholderDefinition> GetDefinitions()
    {
        return new[] { new PlaceholderDefinition("S10",
                                               "Batch Prefix",
                                               PlaceholderScopes.Script
                                             | PlaceholderScopes.Folder
                                             | PlaceholderScopes.Document),
                     new PlaceholderDefinition("S11",
                                               "Batch Suffix",
                                               PlaceholderScopes.Script
                                             | PlaceholderScopes.Folder
                                             | PlaceholderScopes.Document),
                     new PlaceholderDefinition("S12",
                                               "Batch Prefix + Suffix",
                                               PlaceholderScopes.Script
                                             | PlaceholderScopes.Folder
                                             | PlaceholderScopes.Document),
                     new PlaceholderDefinition("SERVERBATCHID",
                                               "Server Batch ID",
                                              PlaceholderScopes.Folder
                                             | PlaceholderScopes.Document) };
    }
}
