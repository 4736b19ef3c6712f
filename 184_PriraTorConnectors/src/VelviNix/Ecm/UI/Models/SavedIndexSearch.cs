// Written for the build: a saved index search (its view's rows, and those of further views), kept as JSON in the
// action settings (SavedIndexSearchSerialiser).
namespace PriraTor.Connectors.VelviNix.Ecm.UI.Models;

/// <summary>The search rows of one view.</summary>
public class SavedViewSearch
{
    public string ViewName { get; set; }
    public List<SavedSearchRowCriteria> Rows { get; set; }
}

/// <summary>A saved search: the first view's rows and the rows of the views searched with it.</summary>
public class SavedIndexSearch : SavedViewSearch
{
    public List<SavedViewSearch> AdditionalViews { get; set; }
}

/// <summary>One saved search row: the field and the values entered.</summary>
public class SavedSearchRowCriteria
{
    public string FieldName { get; set; }
    public int ViewLevel { get; set; }
    public bool AndSearch { get; set; }
    public string SearchValue1 { get; set; }
    public string SearchValue2 { get; set; }
    public string SearchValue3 { get; set; }
}
