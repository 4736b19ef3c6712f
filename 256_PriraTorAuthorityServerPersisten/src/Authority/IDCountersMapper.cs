/*
 * Converts ID counter, counter type and timed reset records between the stored DTO shapes and the
 * contract models. Timestamps are shifted to local time on reading and back to UTC on writing.
 * Reading an IDCounter also builds its display string through the shared formatter.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority;
internal static class IDCountersMapper
{
    /// <summary>
    /// Lets callers format any value, not only CurrentValue, with a counter's prefix and padding.
    /// </summary>
    public static string FormatIDCounterValue(IDCounter counter, long value)
    {
        return FormatIDCounterValue(counter.Prefix, counter.PaddingWidth, value);
    }

    private static string FormatIDCounterValue(string prefix, int padding_width, long value)
    {
        // The D format pads with zeros to at least padding_width digits and never truncates. With
        // prefix INV- and width 5, 42 gives INV-00042; width 0 gives INV-42; 1234567 gives
        // INV-1234567; -42 gives INV--00042.
        return prefix + value.ToString($"D{padding_width}");
    }

    /// <summary>
    /// OutputValue is formatted from the DTO's long value, while CurrentValue is narrowed to int. A
    /// null Disabled reads as false.
    /// </summary>
    public static IDCounter MapIDCounter(IDCounterDto dto)
    {
        return new IDCounter
        {
            ID = dto.ID,
            CounterName = dto.CounterName,
            CounterType = dto.CounterType,
            Prefix = dto.Prefix,
            PaddingWidth = dto.PaddingWidth,
            Step = dto.Step,
            Created = dto.Created.ToLocalTime(),
            CurrentValue = (int)dto.CurrentValue,
            Disabled = dto.Disabled ?? false,
            OutputValue = FormatIDCounterValue(dto.Prefix, dto.PaddingWidth, dto.CurrentValue)
        };
    }

    /// <summary>
    /// Inverse of the mapping above: OutputValue is not carried back, and Created is written as its
    /// UTC DateTime.
    /// </summary>
    public static IDCounterDto MapIDCounter(IDCounter model)
    {
        return new IDCounterDto
        {
            ID = model.ID,
            CounterName = model.CounterName,
            CounterType = model.CounterType,
            Prefix = model.Prefix,
            PaddingWidth = model.PaddingWidth,
            Step = model.Step,
            Created = model.Created.UtcDateTime,
            CurrentValue = model.CurrentValue,
            Disabled = model.Disabled
        };
    }

    public static IDCounterType MapIDCounterType(IDCounterTypeDto dto)
    {
        return new IDCounterType
        {
            ID = dto.ID,
            Name = dto.Name
        };
    }

    public static IDCounterTypeDto MapIDCounterType(IDCounterType model)
    {
        return new IDCounterTypeDto
        {
            ID = model.ID,
            Name = model.Name
        };
    }

    public static TimedResetIDCounter MapTimedResetIDCounter(TimedResetIDCounterDto dto)
    {
        return new TimedResetIDCounter
        {
            ID = dto.ID,
            IDCounterID = dto.IDCounterID,
            OriginalValue = dto.OriginalValue,
            ResetCount = dto.ResetCount,
            ResetDate = dto.ResetDate.ToLocalTime(),
            ResetPeriod = dto.ResetPeriod
        };
    }

    /// <summary>
    /// Converts ResetDate back to UTC and narrows OriginalValue and ResetCount to int.
    /// </summary>
    public static TimedResetIDCounterDto MapTimedResetIDCounter(TimedResetIDCounter model)
    {
        return new TimedResetIDCounterDto
        {
            ID = model.ID,
            IDCounterID = model.IDCounterID,
            OriginalValue = (int)model.OriginalValue,
            ResetCount = (int)model.ResetCount,
            ResetDate = model.ResetDate.ToUniversalTime(),
            ResetPeriod = model.ResetPeriod
        };
    }
}
