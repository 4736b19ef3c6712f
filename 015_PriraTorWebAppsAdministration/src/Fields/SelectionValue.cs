/*
 * A name and value pair, used as one choice in CustomField's selection values.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public class SelectionValue
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
