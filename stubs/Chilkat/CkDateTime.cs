// Stand-in for Chilkat's CkDateTime (Chilkat is a paid library and not served): a point in time, read back as
// ticks in local time or UTC, as the FTP connector's CkDateTimeExtensions call it.
namespace Chilkat;

public class CkDateTime
{
    private DateTime _utc = DateTime.UtcNow;

    public void SetFromDateTime(bool b_local, DateTime dt) =>
        _utc = b_local ? DateTime.SpecifyKind(dt, DateTimeKind.Local).ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc);

    public long GetAsDateTimeTicks(bool b_local) => b_local ? _utc.ToLocalTime().Ticks : _utc.Ticks;
}
