/*
 * How a setting's value is classed: ordinary text or a password.
 */
namespace PriraTor.RestSync.Api.Models;

public enum ConnectionProfileSettingTypes
{
    Text,
    Password
}
