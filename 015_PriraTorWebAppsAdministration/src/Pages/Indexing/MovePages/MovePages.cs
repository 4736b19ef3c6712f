/*
 * Describes page moves as data: a MovePageConfiguration pairs a Source and a Destination, each a
 * MovePage subtype whose type alone, or whose one property, picks the page. The XmlInclude list
 * lets XmlSerializer write and read those subtypes through the MovePage-typed properties.
 */
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Pages.Indexing.MovePages;

/// <summary>
/// Any new MovePage subclass must be listed here too, or XmlSerializer rejects it when it appears
/// in Source or Destination.
/// </summary>
[XmlInclude(typeof(MovePageByNumber))]
[XmlInclude(typeof(MovePageByText))]
[XmlInclude(typeof(MovePageByPlaceholders))]
[XmlInclude(typeof(MovePageAllAscending))]
[XmlInclude(typeof(MovePageAllDescending))]
[XmlInclude(typeof(MovePageFirst))]
[XmlInclude(typeof(MovePageLast))]
public class MovePage
{
}

public class MovePageAllAscending : MovePage
{
}

public class MovePageAllDescending : MovePage
{
}

public class MovePageByNumber : MovePage
{
    public int PageNumber { get; set; }
}

public class MovePageByPlaceholders : MovePage
{
    public string Placeholder { get; set; }
}

public class MovePageByText : MovePage
{
    public string SearchText { get; set; }
}

public class MovePageConfiguration
{
    public Guid? Id { get; set; }
    public MovePage Source { get; set; }
    public MovePage Destination { get; set; }
    public int? SourceOffset { get; set; }
    public int? DestinationOffset { get; set; }
}

public class MovePageFirst : MovePage
{
}

public class MovePageLast : MovePage
{
}
