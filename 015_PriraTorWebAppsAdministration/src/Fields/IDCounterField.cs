/*
 * A field holding a counter name, empty by default, and its value.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public class IDCounterField : Field
    {
        public string IDCounterName { get; set; } = "";
        public string FieldValue { get; set; }
    }
}
