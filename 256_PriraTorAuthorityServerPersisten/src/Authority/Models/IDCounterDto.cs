/*
 * Plain data holder for one counter record with its step, prefix, padding width, long current
 * value, creation time and a nullable disabled flag.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class IDCounterDto
{
    public int ID { get; set; }

    public string CounterName { get; set; }

    public int CounterType { get; set; }

    public int Step { get; set; }

    public string Prefix { get; set; }

    public int PaddingWidth { get; set; }

    public long CurrentValue { get; set; }

    public DateTime Created { get; set; }

    public bool? Disabled { get; set; }
}
