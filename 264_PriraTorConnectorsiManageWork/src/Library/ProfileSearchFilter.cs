/*
 * Pairs one profile search field with the value to match, both fixed at construction.
 */
namespace PriraTor.Connectors.iManageWork.Library
{
    internal class ProfileSearchFilter
    {
        public ProfileSearchFilter(ProfileSearchFields field, string value)
        {
            Field = field;
            Value = value;
        }

        public ProfileSearchFields Field { get; }
        public string Value { get; }
    }
}
