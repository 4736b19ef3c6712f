/*
 * Plain holder pairing a property name and type with its text value.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library;

public class CustomPropertyValue
{
    public string PropertyName { get; set; }

    public PropertyTypes PropertyType { get; set; }

    public string PropertyValue { get; set; }
}
