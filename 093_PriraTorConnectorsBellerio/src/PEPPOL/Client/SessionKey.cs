/*
 * Identifies a session by its client id and secret joined with "|", so ("abc", "xyz") gives
 * "abc|xyz". Two keys are equal, and hash alike, when those joined values match.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Bellerio.PEPPOL.Client;

public class SessionKey
{
    public string Value { get; }

    public SessionKey(string client_id, string client_secret)
    {
        const string SEP         = "|";
        ReadOnlySpan<string> parts = [client_id, client_secret];
        Value = string.Join(SEP, parts);
    }

    public override bool Equals(object? obj)
    {
        return obj is SessionKey key && Value == key.Value;
    }

    public override int GetHashCode()
    {
        return -1937169414 + EqualityComparer<string>.Default.GetHashCode(Value);
    }
}
