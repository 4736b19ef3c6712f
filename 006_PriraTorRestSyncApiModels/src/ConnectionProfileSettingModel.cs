/*
 * One named setting of a connection profile. Type marks whether Value holds plain text or a
 * password.
 */
namespace PriraTor.RestSync.Api.Models;

public class ConnectionProfileSettingModel
{
    public string? Name { get; set; }

    public ConnectionProfileSettingTypes Type { get; set; }

    public string? Value { get; set; }
}
