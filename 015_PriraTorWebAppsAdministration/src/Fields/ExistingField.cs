/*
 * A field that adds no settings beyond those of the base Field.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public class ExistingField : Field
    {
    }
}
