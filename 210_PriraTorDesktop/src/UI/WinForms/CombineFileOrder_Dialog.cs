/*
 * Asks the user how a set of files should be combined. The caller passes a CombineFilesOptions to
 * ShowCombineFilesPrompt, which hands SetupForm to ShowOIDialog so the caption, the visibility of
 * the Combine As group and the initially checked radio buttons come from the options. When the
 * dialog ends with OK, the two getters read back the checked radio buttons into a
 * CombineFilesResult; any other result gives null.
 */
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.WinForms;

internal partial class CombineFileOrder_Dialog : FenveTia
{
    /// <summary>
    /// An empty DialogCaption makes SetupForm fall back to the application name.
    /// </summary>
    internal class CombineFilesOptions
    {
        public CombineFileActions CombineFileAction { get; set; }
        public CombineFileOrders CombineFileOrder { get; set; }
        public bool AllowSeparateDocuments { get; set; }
        public string DialogCaption { get; set; } = string.Empty;
    }

    internal class CombineFilesResult
    {
        public required CombineFileActions CombineFileAction { get; init; }
        public required CombineFileOrders CombineFileOrder { get; init; }
    }

    public CombineFileOrder_Dialog(PriraTor.Core.Common.AppContext app_context, ILogger logger) : base(app_context, logger)
    {
        InitializeComponent();
    }

    public CombineFilesResult? ShowCombineFilesPrompt(CombineFilesOptions options, IWin32Window owner)
    {
        // Wrapping SetupForm in a lambda means it runs only when ShowOIDialog calls it, not here.
        var dialog_result = ShowOIDialog(owner, () => SetupForm(options), null);

        if (dialog_result == System.Windows.Forms.DialogResult.OK)
        {
            return new CombineFilesResult
            {
                CombineFileOrder = GetSelectedCombineFileOrder(),
                CombineFileAction = GetSelectedCombineFileAction()
            };
        }

        return null;
    }


    private bool SetupForm(CombineFilesOptions options)
    {
        try
        {
            this.Text = string.IsNullOrEmpty(options.DialogCaption)
                ? PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName
                : options.DialogCaption;

            // Hiding the group leaves its checked button in place, so a hidden group with
            // CombineAsSeparatorPages passed in still returns CombineAsSeparatorPages on OK.
            CombineAs_GroupBox.Visible = options.AllowSeparateDocuments;

            // A value matching no case leaves all three buttons unchecked, because the designer
            // checks none of them.
            switch (options.CombineFileAction)
            {
                case CombineFileActions.CombineAsSingleImport:
                    SingleDocument_RadioButton.Checked = true;
                    break;
                case CombineFileActions.CombineAsMultipleImports:
                    MultipleDocuments_RadioButton.Checked = true;
                    break;
                case CombineFileActions.CombineAsSeparatorPages:
                    SeparatorPages_RadioButton.Checked = true;
                    break;
            }

            // As above, an unmatched order leaves no button checked, and
            // GetSelectedCombineFileOrder then reports Selected.
            switch (options.CombineFileOrder)
            {
                case CombineFileOrders.Selected:
                    SelectedOrder_RadioButton.Checked = true;
                    break;
                case CombineFileOrders.Date:
                    OrderByDate_RadioButton.Checked = true;
                    break;
                case CombineFileOrders.Name:
                    OrderByName_RadioButton.Checked = true;
                    break;
            }
            
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Multiple imports is the fallback, returned both when its own button is checked and when no
    /// button is checked.
    /// </summary>
    private CombineFileActions GetSelectedCombineFileAction()
    {
        if (SingleDocument_RadioButton.Checked)
        {
            return CombineFileActions.CombineAsSingleImport;
        }

        if (SeparatorPages_RadioButton.Checked)
        {
            return CombineFileActions.CombineAsSeparatorPages;
        }

        return CombineFileActions.CombineAsMultipleImports;
    }

    /// <summary>
    /// Selected is the fallback, returned both when its own button is checked and when no button is
    /// checked.
    /// </summary>
    private CombineFileOrders GetSelectedCombineFileOrder()
    {
        if (OrderByDate_RadioButton.Checked)
        {
            return CombineFileOrders.Date;
        }

        if (OrderByName_RadioButton.Checked)
        {
            return CombineFileOrders.Name;
        }

        return CombineFileOrders.Selected;
    }
}
