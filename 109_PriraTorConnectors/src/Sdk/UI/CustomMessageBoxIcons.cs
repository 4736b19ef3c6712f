using System.Windows.Forms;

namespace PriraTor.Connectors.Sdk.UI
{
    /// <summary>
    ///     Specifies the icon which appears on a message box.
    /// </summary>
    public enum CustomMessageBoxIcons
    {
        /// <summary>
        /// -1 is not a MessageBoxIcon value; the other members reuse the Windows Forms values so
        /// they can be cast straight across.
        /// </summary>
        DefaultIcon = -1,
        CriticalIcon = (int)MessageBoxIcon.Error,
        QuestionIcon = (int)MessageBoxIcon.Question,
        ExclamationIcon = (int)MessageBoxIcon.Exclamation,
        InformationIcon = (int)MessageBoxIcon.Information
    }
}
