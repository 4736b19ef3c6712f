/*
 * One entry in the log file list: file name, full path, last-write time as text, and a display
 * group with its sort index. Open is a plain property that the presenter assigns before the entry
 * joins the list.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Logging.UI.Logger;

internal class LoggerFileViewModel : ObservableObject
{
	private string _name = string.Empty;
	private string _path = string.Empty;
	private string _updated = string.Empty;
	private string _group = string.Empty;
	private int _groupIndex;

	public string Name {
		get => _name;
		set => SetProperty(ref _name, value);
	}

	public string Path {
		get => _path;
		set => SetProperty(ref _path, value);
	}

	public string Updated {
		get => _updated;
		set => SetProperty(ref _updated, value);
	}

	public string Group {
		get => _group;
		set => SetProperty(ref _group, value);
	}

	public int GroupIndex {
		get => _groupIndex;
		set => SetValueProperty(ref _groupIndex, value);
	}

	public IDelegateCommand Open { get; set; }
}
