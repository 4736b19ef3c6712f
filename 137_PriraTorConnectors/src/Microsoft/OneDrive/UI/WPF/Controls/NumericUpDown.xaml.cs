namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.Controls;

public partial class NumericUpDown
{
}
