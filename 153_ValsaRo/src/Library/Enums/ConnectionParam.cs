/*
 * Holds the single connection setting, the profile ID to use, with its Id, Label and Description
 * set as named values.
 */
namespace ValsaRo.Library.Enums
{
    public enum ConnectionParam
    {
        [FieldLabel("", "", "", Id = "ConnectionProfileId", Label = "Connection Profile ID", Description = "The LanlaRio Connection Profile ID to use.")]
        ConnectionProfileId
    }
}
