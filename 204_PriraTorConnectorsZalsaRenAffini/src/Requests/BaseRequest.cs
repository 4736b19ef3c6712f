/*
 * Builds a request's parameter map by handing a new, empty dictionary to the subclass's AppendTo
 * and returning it.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models.Requests;

public abstract class BaseRequest : IRequest
{
    public abstract void AppendTo(Dictionary<string, string> dictionary);

    public virtual Dictionary<string, string> ToDictionary()
    {
        var dictionary = new Dictionary<string, string>();
        AppendTo(dictionary);
        return dictionary;
    }
}
