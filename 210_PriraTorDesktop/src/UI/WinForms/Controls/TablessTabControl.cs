using System.ComponentModel;
using System.Windows.Forms;

using Message = System.Windows.Forms.Message;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    /// <inheritdoc />
    /// <summary>
    /// Standard tab control with header hidding capabilities.
    /// </summary>
    internal class TablessTabControl : EvdaNix
    {
        protected override void WndProc(ref Message m)
        {
            // Same header trap as StackPanel: answering TCM_ADJUSTRECT with 1 hides the header row
            // outside the designer.
            if (m.Msg == 0x1328 && !DesignMode)
                // Hide tabs by trapping the TCM_ADJUSTRECT message
                m.Result = 1;
            else
                base.WndProc(ref m);
        }

        protected override void OnControlAdded(ControlEventArgs e) {
            base.OnControlAdded(e);
            // Once more than one page is known, newly added pages are hidden at once so only the
            // selected page stays in TabPages; _ignoreAdding bypasses this during internal
            // re-adds.
            if (e.Control?.GetType() == typeof(TabPage) && !_ignoreAdding && !DesignMode && _allTabPages.Count > 1)
            {
                HideTab((TabPage)e.Control);
            }
        }

        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public new TabPage? SelectedTab
        {
            get => base.SelectedTab;
            set
            {
                if (value != null)
                {
                    // Selecting is done by showing the page and removing every other page, not by
                    // switching the base selection.
                    ShowTab(value);
                    HideOtherTabs(value);
                }
            }
        }

        /// <summary>
        /// Shows the page as the base control does; true when it was hidden and is now shown.
        /// </summary>
        public new bool ShowTab(TabPage page)
        {
            var was_visible = TabIsVisible(page);
            base.ShowTab(page);
            return !was_visible && TabIsVisible(page);
        }

        /// <summary>
        /// Hides the page as the base control does; true when it was shown and is now hidden.
        /// </summary>
        public new bool HideTab(TabPage page)
        {
            var was_visible = TabIsVisible(page);
            base.HideTab(page);
            return was_visible && !TabIsVisible(page);
        }

        public void SelectTab(string page_name)
        {
            var page = GetPage(page_name);
            SelectTab(page);
        }

        public void SelectTab(TabPage page)
        {
            SelectedTab = page;
        }

        private void HideOtherTabs(TabPage page)
        {
            // With zero or one page there is nothing to remove.
            if (TabPages.Count < 2) return;

            // Pages are gathered first and removed afterwards because removing inside the foreach
            // would modify the collection being enumerated.
            var excess = new TabPage[TabPages.Count - 1];
            int excessIndex = 0;
            foreach(TabPage tab in TabPages)
            {
                if(tab != page)
                {
                    excess[excessIndex] = tab;
                    excessIndex++;
                }
            }
            foreach(var tab in excess)
            {
                TabPages.Remove(tab);
            }
        }
    }
}
