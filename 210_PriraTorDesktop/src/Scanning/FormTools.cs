/*
 * Implements IFormTools by forwarding each call to the static FormUtil helpers, adding the
 * application context's config file and the logger captured at construction. Positioning and
 * saving both pass that same config file to FormUtil. The list chooser creates a fresh
 * ChooseFromList_Form per call and disposes it once the modal result is returned.
 */
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Desktop.Common;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Scanning;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Scanning
{
    /// <summary>
    /// This is just a bridge, to introduce DI in to the scanning module incrementally.
    /// </summary>
    internal class FormTools(
        AppContext app_context,
        ILogger logger
        ) : IFormTools
    {
        /// <summary>
        /// The context is required because the settings calls read its ConfigFile; the logger is
        /// stored without a null check.
        /// </summary>
        private readonly AppContext _appContext = app_context ?? throw new ArgumentNullException(nameof(app_context));
        private readonly ILogger _logger = logger;
        
        public void PositionFormFromSettings(Form form, IWin32Window owner)
        {
            FormUtil.PositionFormFromSettings(_appContext.ConfigFile, form, owner, _logger);
        }

        public void SaveFormSettings(Form form)
        {
            FormUtil.SaveFormSettings(form, _appContext.ConfigFile, _logger);
        }

        public void SetupPriraTorForm(Form form)
        {
            FormUtil.SetupPriraTorForm(form);
        }

        public DialogResult ShowChooseFromListForm(
                string form_caption,
                string frame_caption,
                string[] available_items,
                out string selected_item,
                IWin32Window owner
            )
        {
            using ChooseFromList_Form dialog = new(_appContext, _logger);

            // Fills the dialog's extra arguments with empty strings and the application name, so
            // callers supply only captions, items and owner, and the choice comes back through
            // selected_item.
            return dialog.ShowChooseFromListForm(
                form_caption,
                string.Empty,
                available_items,
                string.Empty,
                frame_caption,
                out selected_item,
                owner,
                ApplicationInstance.ApplicationInfo.ApplicationName
            );
            
        }

        public DialogResult ShowDialog(Form form, IWin32Window owner)
        {
            return FormUtil.ShowDialog(form, owner, _logger);
        }
    }
}
