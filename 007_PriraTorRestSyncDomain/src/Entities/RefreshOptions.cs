/*
 * Refresh settings that a job holds inline. It has no Id, so both of Job's clone methods copy it
 * with DeepClone.
 */
using PriraTor.RestSync.Domain.Enums;

namespace PriraTor.RestSync.Domain.Entities;

public class RefreshOptions
{
    public RefreshStrategy Strategy { get; set; }

    public string QueryParameter { get; set; }

    public string DeltaResponseProperty { get; set; }

    public string TimestampFormat { get; set; }

    public RefreshOptions DeepClone()
    {
        return (RefreshOptions)MemberwiseClone();
    }
}
