/*
 * Init-only holder for a numbered custom property's value and its folder-inheritance flag.
 */
namespace PriraTor.Connectors.iManageWork.Common
{
    internal class CustomPropertyValue
    {
        public int PropertyNumber { get; init; }
        public bool InheritFromFolder { get; init; }
        public string Value { get; init; }
    }
}
