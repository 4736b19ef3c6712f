/*
 * Collects the descriptive fields for a new document, plus custom properties. Each custom property
 * is a name, a declared type and a value kept as text.
 */
namespace PriraTor.Connectors.DocuShare.Library;

public class CreateDocumentOptions
{
    public string Title { get; set; }

    public string Author { get; set; }

    public string Comment { get; set; }

    public string Description { get; set; }

    public string Keywords { get; set; }

    public string Summary { get; set; }

    public CustomPropertyValue[] CustomProperties { get; set; }
}

public class CustomPropertyValue
{
    public string PropertyName { get; set; }

    public PropertyTypes PropertyType { get; set; }

    public string PropertyValue { get; set; }
}
