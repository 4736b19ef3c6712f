/*
 * Matches WinForms MessageBoxIcon values, so a cast converts directly; DefaultIcon is -1, which
 * that enum lacks.
 */
using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI {
	public enum CustomMessageBoxIcons {
		DefaultIcon		= -1,
		CriticalIcon	= (int)MessageBoxIcon.Error,
		QuestionIcon	= (int)MessageBoxIcon.Question,
		ExclamationIcon	= (int)MessageBoxIcon.Warning,
		InformationIcon = (int)MessageBoxIcon.Information,
	}
}
