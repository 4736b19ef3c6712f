using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal class EvdaNix : System.Windows.Forms.TabControl
    {
        protected bool _ignoreAdding;
        protected System.Collections.Generic.List<System.Windows.Forms.TabPage> _allTabPages =
            new System.Collections.Generic.List<System.Windows.Forms.TabPage>();

        protected override void OnControlAdded(System.Windows.Forms.ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Matches TabPage and any class derived from it, so every added page is recorded and
            // can later be hidden and shown again by this control.
            if ((e.Control is TabPage)
                && !_ignoreAdding)
            {
                _allTabPages.Add((TabPage)e.Control);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Visible pages are disposed by the base control as its children; hidden pages are no
            // longer children, so they are disposed here or they would be leaked.
            if (disposing && (_allTabPages != null))
            {
                foreach (TabPage page in _allTabPages)
                {
                    if (!this.TabPages.Contains(page))
                    {
                        page.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets all tab pages added to this tab control
        /// </summary>
        public IEnumerable<TabPage> AllTabPages
        {
            get { return _allTabPages; }
        }

        /// <summary>
        /// Displays the specified tab page if it is not already visible
        /// </summary>
        /// <param name="page_name">The name of the tab page to show</param>
        public void ShowTab(string page_name)
        {
            TabPage page=GetPage(page_name);
            ShowTab(page);
        }

        /// <summary>
        /// Displays the specified tab page if it is not already visible
        /// </summary>
        /// <param name="page">The tab page to show</param>
        public void ShowTab(TabPage page)
        {
            // See if it is already shown
            if (this.TabPages.Contains(page))
                return;

            // With no recorded pages, an unknown page returns silently here instead of reaching
            // the ArgumentException below.
            if (_allTabPages.Count == 0)
                return;
            // Find the index of the page and verify that it is a tab we know
            int index = _allTabPages.IndexOf(page);

            if (index > -1)
            {
                // Looks only forward: the page goes in front of the first visible page that
                // followed it originally. With pages A,B,C,D and only A and D visible, showing B
                // inserts it before D, giving A,B,D.
                int visibleNearestNeighbour = FindNearestVisibleNeighbour(index);
                // Suppresses OnControlAdded while re-showing, so a page coming back is not
                // appended to _allTabPages a second time and its remembered position stays
                // unchanged.
                _ignoreAdding = true;
                
                if (visibleNearestNeighbour > -1)
                {
                    if (!this.IsHandleCreated)
                    {
                        // Inserting into TabPages before the control's handle exists may not place
                        // the page at the requested index, so the handle is forced first to keep
                        // the page's original position.
                        this.CreateHandle();
                    }
                    this.TabPages.Insert(visibleNearestNeighbour, page);
                }
                else
                    this.TabPages.Add(page);
                
                _ignoreAdding = false;

                // A page that was hidden keeps its old wait-cursor setting, so it is brought in
                // line with the control when shown again.
                if (page.UseWaitCursor != this.UseWaitCursor)
                {
                    page.UseWaitCursor = this.UseWaitCursor;
                }
                return;
            }

            throw new ArgumentException("Invalid tab page", "page");
        }

        /// <summary>
        /// Returns the first recorded page whose caption matches ignoring case in the current
        /// culture; throws rather than returning null when none matches.
        /// </summary>
        public TabPage GetPage(string page_name)
        {
            foreach (TabPage page in _allTabPages)
            {
                if (page.Text.Equals(page_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return page;
                }
            }

            throw new ArgumentException("Invalid tab page name '" + page_name + "'", "page_name");
        }

        /// <summary>
        /// Hides the specified tab page if it is visible
        /// </summary>
        /// <param name="page_name">The name of the tab page to hide</param>
        public void HideTab(string page_name)
        {
            TabPage page = GetPage(page_name);

            if (page != null)
            {
                HideTab(page);
            }
        }

        /// <summary>
        /// Hides the specified tab page if it is visible
        /// </summary>
        /// <param name="page">The tab page to hide</param>
        public void HideTab(TabPage page)
        {
            // See if it is already hidden
            if (!this.TabPages.Contains(page))
                return;

            this.TabPages.Remove(page);
        }
        /// <summary>
        /// Gets the visible state of the specified tab page
        /// </summary>
        /// <param name="page_name">The name of the tab page to check</param>
        /// <returns>True if the specified tab page is visible</returns>
        public bool TabIsVisible(string page_name)
        {
            TabPage page = GetPage(page_name);
            return (page != null && TabIsVisible(page));
        }
        /// <summary>
        /// Gets the visible state of the specified tab page
        /// </summary>
        /// <param name="page">The tab page to check</param>
        /// <returns>True if the specified tab page is visible</returns>
        public bool TabIsVisible(TabPage page)
        {
            return this.TabPages.Contains(page);
        }

        /// <summary>
        /// This function returns the next visible neighbours tab index or -1 if there are no
        /// visible tabs in the 'next' direction
        /// </summary>
        protected int FindNearestVisibleNeighbour(int tab_index)
        {
            ++tab_index;
            while (tab_index < _allTabPages.Count)
            {
                if (TabIsVisible(_allTabPages[tab_index]))
                    return this.TabPages.IndexOf(_allTabPages[tab_index]);
                ++tab_index;
            }

            return -1;
        }

        /// <summary>
        /// GetPage signals a missing caption by throwing, so that exception is turned into false
        /// here.
        /// </summary>
        public bool ContainsPage(string page_name)
        {
            try
            {
                this.GetPage(page_name);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ContainsPage(TabPage page)
        {
            return _allTabPages.Contains(page);
        }
    }
}
