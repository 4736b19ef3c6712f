/*
 * Immutable search filter pairing a field with a value. Property stays null unless it is given.
 */
namespace PriraTor.Connectors.DocuShare.Library;

internal class ProfileSearchFilter
{
    public ProfileSearchFilter(ProfileSearchFields field, string value, string property = null)
    {
        Field    = field;
        Value    = value;
        Property = property;
    }

    public ProfileSearchFields Field { get; }

    public string Property { get; }

    public string Value { get; }
}
