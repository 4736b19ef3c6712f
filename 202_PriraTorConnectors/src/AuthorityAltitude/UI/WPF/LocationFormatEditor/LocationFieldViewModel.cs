/*
 * Holds one editable row of the location format editor: a field name and its value format, both
 * raising change notifications through SetProperty so bound controls update.
 */
using PriraTor.Connectors.AuthorityAltitude.Actions.NameAddress;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.LocationFormatEditor;

internal sealed class LocationFieldViewModel : ObservableObject
{
    private string _trimFieldName;
    private string _valueFormat;

    public string TrimFieldName
    {
        get => _trimFieldName;
        set => SetProperty(ref _trimFieldName, value);
    }

    public string ValueFormat
    {
        get => _valueFormat;
        set => SetProperty(ref _valueFormat, value);
    }

    /// <summary>
    /// Copies the two values from a stored configuration into a new row, so editing the row never
    /// changes the configuration object.
    /// </summary>
    public static LocationFieldViewModel FromConfiguration(LocationFieldConfiguration configuration)
    {
        return new LocationFieldViewModel
        {
            TrimFieldName = configuration.TrimFieldName,
            ValueFormat = configuration.ValueFormat
        };
    }
}
