/*
 * Stores the email selection dialog's layout: splitter position, sort column and order, column
 * widths and window placement.
 */
using PriraTor.Connectors.Sdk.UI;

namespace ImapConnector.Forms;

public class SelectEmailsFormSettings
{
	public int SplitterDistance { get; set; }

	public int SortColumn { get; set; }
	public bool SortAscending { get; set; }
	public int[] ColumnWidths { get; set; }

	public WindowPosition FormPosition { get; set; }
}
