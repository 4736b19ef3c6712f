/*
 * Kinds of connection profile setting; Password follows Text and so has the value 1.
 */
namespace PriraTor.RestSync.Domain.Enums;

public enum ConnectionProfileSettingTypes
{
	Text = 0,
	Password
}
