/*
 * Declares the string fields of a matter record, which carries its client's name and code directly
 * rather than a client object.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

public interface IMatter
{
    string ClientName { get; set; }

    string ClientCode { get; set; }

    string Author { get; set; }

    string Description { get; set; }

    string Partner { get; set; }

    string Type { get; set; }

    string Controller { get; set; }

    string Branch { get; set; }

    string Department { get; set; }
}
