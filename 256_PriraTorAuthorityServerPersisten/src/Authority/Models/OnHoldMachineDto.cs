/*
 * Plain data holder pairing a machine name with a release time.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class OnHoldMachineDto
{
    public int ID { get; set; }

    public string MachineName { get; set; }

    public DateTime ReleaseTime { get; set; }
}
