/*
 * The values 16, 32, 48 and 64 equal WinForms MessageBoxIcon Error, Question, Warning and
 * Information.
 */
namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox {
	enum CustomMessageBoxIcons {
		Default		= -1,
		Critical	= 16,
		Question	= 32,
		Exclamation = 48,
		Information = 64
	}
}
