/*
 * Declares how a request becomes string key/value pairs, into a given or new dictionary.
 */
using System.Collections.Generic;

namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public interface IRequest
{
    void AppendTo(Dictionary<string, string> dictionary);

    Dictionary<string, string> ToDictionary();
}
