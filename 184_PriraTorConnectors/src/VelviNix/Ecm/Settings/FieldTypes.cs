// Written for the build: how a search field takes its value and is compared, a document field's stored
// properties, and a favourite search's field.
namespace PriraTor.Connectors.VelviNix.Ecm.Settings;

public enum FieldInputTypes
{
    TextBox,
    MultiTextBox,
    DateRange
}

public enum FieldComparisonTypes
{
    /// <summary>Contains for text fields, Equals for the others.</summary>
    Default,
    Equals,
    Contains
}

public class FieldProperties
{
}

[Serializable]
public class SearchFavouriteField
{
}
