/*
 * Converts ID counters, counter types and timed counter resets in both directions between
 * persistence DTOs and contract models, and builds the formatted text of a counter value. The
 * counter read mapping fills OutputValue through the same private formatter that the public
 * overload uses, so both give identical text. The counter write mapping leaves OutputValue out
 * because it is derived from the prefix, the padding width and the current value.
 */
using PriraTor.AuthorityServer.Contracts.Models;
using PriraTor.AuthorityServer.Persistence.SqlServer.Models;

namespace PriraTor.AuthorityServer.Persistence.SqlServer.Mappers;

internal static class IDCountersMapper
{
    /// <summary>
    /// Lets callers format any value, such as a counter's next one, with that counter's own prefix
    /// and padding.
    /// </summary>
    public static string FormatIDCounterValue(IDCounter counter, long value)
    {
        return FormatIDCounterValue(counter.Prefix, counter.PaddingWidth, value);
    }

    private static string FormatIDCounterValue(string prefix, long padding_width, long value)
    {
        // The D format pads with leading zeros to at least padding_width digits and never
        // truncates: prefix "INV-" with width 5 turns 42 into "INV-00042", 1234567 into
        // "INV-1234567", and -42 into "INV--00042". A null prefix adds nothing.
        return $"{prefix}{value.ToString("D" + padding_width)}";
    }

    public static IDCounter Map(IDCounterDto dto)
    {
        return new IDCounter
        {
            ID = dto.Id,
            CounterName = dto.CounterName,
            CounterType = dto.CounterType,
            Prefix = dto.Prefix,
            PaddingWidth = dto.PaddingWidth,
            Step = dto.Step,
            Created = dto.Created.ToLocalTime(),
            CurrentValue = dto.CurrentValue,
            Disabled = dto.Disabled.GetValueOrDefault(),
            OutputValue = FormatIDCounterValue(dto.Prefix, dto.PaddingWidth, dto.CurrentValue)
        };
    }

    public static IDCounterDto Map(IDCounter model)
    {
        return new IDCounterDto
        {
            Id = model.ID,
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

    public static IDCounterType Map(IDCounterTypeDto dto)
    {
        return new IDCounterType
        {
            ID = dto.Id,
            Name = dto.Name
        };
    }

    public static IDCounterTypeDto Map(IDCounterType model)
    {
        return new IDCounterTypeDto
        {
            Id = model.ID,
            Name = model.Name
        };
    }

    public static TimedResetIDCounter Map(TimedResetIDCounterDto dto)
    {
        return new TimedResetIDCounter
        {
            ID = dto.Id,
            IDCounterID = dto.CounterId,
            OriginalValue = dto.OriginalValue,
            ResetCount = dto.ResetCount,
            ResetDate = dto.ResetDate.LocalDateTime,
            ResetPeriod = dto.ResetPeriod
        };
    }

    /// <summary>
    /// ResetDate is converted to local time before it is stored, and the read overload returns it
    /// through LocalDateTime.
    /// </summary>
    public static TimedResetIDCounterDto Map(TimedResetIDCounter model)
    {
        return new TimedResetIDCounterDto
        {
            Id = model.ID,
            CounterId = model.IDCounterID,
            OriginalValue = model.OriginalValue,
            ResetCount = model.ResetCount,
            ResetDate = model.ResetDate.ToLocalTime(),
            ResetPeriod = model.ResetPeriod
        };
    }
}
