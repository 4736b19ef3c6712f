/*
 * Lists the display kinds of a connector lookup field, which here is DropDown alone.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public enum ConnectorLookupFieldType
    {
        DropDown
    }
}
