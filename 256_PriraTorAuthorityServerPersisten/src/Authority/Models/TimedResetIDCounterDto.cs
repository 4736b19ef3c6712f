/*
 * Plain data holder recording a reset of an ID counter: its long reset count and original value,
 * the period text and the date.
 */
using System;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class TimedResetIDCounterDto
{
    public int ID { get; set; }

    public int IDCounterID { get; set; }

    public long ResetCount { get; set; }

    public long OriginalValue { get; set; }

    public string ResetPeriod { get; set; }

    public DateTime ResetDate { get; set; }
}
