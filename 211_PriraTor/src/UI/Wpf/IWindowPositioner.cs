/*
 * Applies a position to a WPF window and remembers a window's position.
 */
using System.Windows;

namespace PriraTor.UI.Wpf
{
	public interface IWindowPositioner {
		void ApplyPosition(Window window);

		void RememberPosition(Window window);
	}
}
