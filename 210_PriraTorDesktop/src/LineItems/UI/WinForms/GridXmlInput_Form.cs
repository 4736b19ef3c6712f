/*
 * Edits the XPath and file path of an XmlConfig in a small dialog. SetupForm copies the config's
 * values into the text boxes when the dialog is shown. OK writes the text back into that same
 * object and reports OK, while Cancel leaves it unchanged.
 */
using System;
using PriraTor.Core.Common;
using PriraTor.Desktop.UI.WinForms;
using System.Windows.Forms;

using Microsoft.Extensions.Logging;

using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.LineItems.UI.WinForms
{
    internal partial class GridXmlInput_Form : FenveTia
    {
        #region fields

        /// <summary>
        /// Held by reference, so edits saved on OK are seen by whoever passed the config in.
        /// </summary>
        private readonly XmlConfig _xmlConfig;

        #endregion

        #region constructor

        public GridXmlInput_Form(AppContext app_context, XmlConfig xml_config, ILogger logger)
            : base(app_context, logger)
        {
            _xmlConfig = xml_config;
            InitializeComponent();
        }

        #endregion

        #region public methods

        public DialogResult ShowGridXmlInputDialog(IWin32Window owner)
        {
            return ShowOIDialog(owner, SetupForm);
        }

        #endregion

        #region private methods

        private bool SetupForm()
        {
            XPath_TextBox.Text = _xmlConfig.XPath;
            FilePath_TextBox.Text = _xmlConfig.FilePath;

            return true;
        }

        private void OK_Button_Click(object sender, EventArgs e)
        {
            // A blank or whitespace XPath asks for confirmation; Cancel keeps the dialog open with
            // focus on the XPath box, while OK saves it anyway.
            if (string.IsNullOrWhiteSpace(XPath_TextBox.Text) && MessageBox.Show(@"XPath cannot be blank. Continue saving invalid configuration?", ApplicationInstance.ApplicationInfo.ApplicationName, MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                XPath_TextBox.Focus();
                return;
            }

            _xmlConfig.XPath = XPath_TextBox.Text;
            _xmlConfig.FilePath = FilePath_TextBox.Text;

            DialogResult = DialogResult.OK;

            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;

            Close();
        }
        #endregion

        #region internal classes

        /// <summary>
        /// Both properties are required, so every object initializer must set FilePath and XPath.
        /// </summary>
        internal class XmlConfig
        {
            public required string FilePath { get; set; }
            public required string XPath { get; set; }
        }

        #endregion
    }
}
