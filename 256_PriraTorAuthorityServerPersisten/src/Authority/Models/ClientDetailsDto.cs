/*
 * Plain data holder for one client record: an integer ID and pool index, computer, domain and user
 * names, and two timestamps.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class ClientDetailsDto
{
    public int ID { get; set; }

    public int PoolIndex { get; set; }

    public string ComputerName { get; set; }

    public string DomainName { get; set; }

    public string UserName { get; set; }

    public DateTime LastCheck { get; set; }

    public DateTime ConnectedSince { get; set; }
}
