/*
 * Pairs one profile search field with the value to search for.
 */
namespace PriraTor.Connectors.iManageWork.Library;

class ProfileSearchFilter {
    public ProfileSearchFilter(ProfileSearchFields field, string value) {
        Field = field;
        Value = value;
    }

    public ProfileSearchFields Field { get; }
    public string Value { get; }
}
