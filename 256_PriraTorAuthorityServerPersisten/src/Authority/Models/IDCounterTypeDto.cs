/*
 * Plain data holder pairing an integer ID with a name.
 */
namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class IDCounterTypeDto
{
    public int ID { get; set; }

    public string Name { get; set; }
}
