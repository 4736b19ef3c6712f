/*
 * Carries the data for a menu event: the menu, the annotation tool, the top and sub menu ids, two
 * integers User1 and User2, and the layer and element involved, with no logic or validation.
 */
using System;

namespace Drarivan.NotateXpressSdk
{
    /// <summary>
    /// Every property is a plain read-write wrapper, so whoever raises the event fills the fields
    /// and handlers can overwrite them.
    /// </summary>
    public class MenuEventArgs : EventArgs
    {
        private MenuType lclMenu;
        private AnnotationTool lclTool;
        private Int32 lclTopMenuId;
        private Int32 lclSubMenuId;
        /// <summary>
        /// User1 and User2 pass through unchanged; nothing here gives them a meaning.
        /// </summary>
        private Int32 lclUser1;
        private Int32 lclUser2;
        private Layer lclLayer;
        /// <summary>
        /// Element is a class type with no initializer, so it stays null until set.
        /// </summary>
        private Element lclElement;

        public MenuType Menu
        {
            get { return lclMenu; }
            set { lclMenu = value; }
        }
        public AnnotationTool Tool
        {
            get { return lclTool; }
            set { lclTool = value; }
        }
        public Int32 TopMenuId
        {
            get { return lclTopMenuId; }
            set { lclTopMenuId = value; }
        }
        public Int32 SubMenuId
        {
            get { return lclSubMenuId; }
            set { lclSubMenuId = value; }
        }
        public Int32 User1
        {
            get { return lclUser1; }
            set { lclUser1 = value; }
        }
        public Int32 User2
        {
            get { return lclUser2; }
            set { lclUser2 = value; }
        }
        public Layer Layer
        {
            get { return lclLayer; }
            set { lclLayer = value; }
        }
        public Element Element
        {
            get { return lclElement; }
            set { lclElement = value; }
        }
    }
}
