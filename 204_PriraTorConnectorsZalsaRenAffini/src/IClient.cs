/*
 * Declares the string fields a client record exposes, each readable and writable by implementers.
 */
namespace PriraTor.Connectors.ZalsaRen.Affinity.Models;

public interface IClient
{
    string Code { get; set; }

    string Contact { get; set; }

    string Partner { get; set; }

    string ClientType { get; set; }

    string Entity { get; set; }

    string ClientName { get; set; }
}
