/*
 * Radio-button panel for choosing how a document is versioned. SetupControl shows Standard and
 * Advanced when adding a document, or Major and Minor when adding a version, and checks the first
 * of the visible pair as the default. Until SetupControl runs, no button is checked and
 * SelectedOption returns None. SelectedOption maps the checked button back to a
 * VersioningOption_Enum value.
 */
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.UI.Controls
{
    public partial class VersionControlPanel : UserControl
    {
        public VersionControlPanel()
        {
            InitializeComponent();
        }

        public void SetupControl(VersioningMode_Enum mode)
        {
            Standard_Radio.Visible = (mode == VersioningMode_Enum.AddDocument);
            Advanced_Radio.Visible = (mode == VersioningMode_Enum.AddDocument);
            Major_Radio.Visible = (mode == VersioningMode_Enum.AddVersion);
            Minor_Radio.Visible = (mode == VersioningMode_Enum.AddVersion);

            // All four are cleared first so a selection left from an earlier mode, possibly on a
            // now-hidden button, cannot be reported by SelectedOption.
            Standard_Radio.Checked = false;
            Advanced_Radio.Checked = false;
            Major_Radio.Checked = false;
            Minor_Radio.Checked = false;

            // Any other mode hides all four buttons and leaves none checked, so SelectedOption
            // returns None.
            switch (mode)
            {
                case VersioningMode_Enum.AddDocument:
                    Standard_Radio.Checked = true;
                    break;
                case VersioningMode_Enum.AddVersion:
                    Major_Radio.Checked = true;
                    break;
            }
        }

        public VersioningOption_Enum SelectedOption
        {
            get 
            {
                VersioningOption_Enum option = VersioningOption_Enum.None;

                // Buttons are tested in a fixed order, and the first checked one decides the
                // result.
                if (Standard_Radio.Checked)
                {
                    option = VersioningOption_Enum.UseStandardVersioning;
                }
                else if (Advanced_Radio.Checked)
                {
                    option = VersioningOption_Enum.UseAdvancedVersioning;
                }
                else if (Major_Radio.Checked)
                {
                    option = VersioningOption_Enum.AddMajorVersion;
                }
                else if (Minor_Radio.Checked)
                {
                    option = VersioningOption_Enum.AddMinorVersion;
                }

                return option;
            }
        }
    }
}
