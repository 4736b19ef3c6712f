/*
 * Wraps a PropertyDef as a selectable list entry: Selected is stored through the base
 * SetValueProperty, and Name, ID and DataType read straight from Definition, which must be set
 * first.
 */
using PriraTor.UI.Wpf.Framework;
using CyviRel.WebApi.Models;
using PropertyDef = CyviRel.WebApi.Models.PropertyDef;

namespace PriraTor.Connectors.CyviRel.UI.Wpf.SelectPropertyDefinitions;

public class PropertyDefinitionViewModel : ObservableObject
{
    private bool _selected;

    public bool Selected
    {
        get => _selected;
        set => SetValueProperty(ref _selected, value);
    }
    
    public PropertyDef Definition { get; init; }
    
    public string Name => Definition.Name;
    
    public int ID => Definition.ID;
    
    public MFDataType DataType => Definition.DataType;
}
