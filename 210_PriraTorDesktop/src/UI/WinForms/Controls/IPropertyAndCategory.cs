/*
 * Node in a property tree, linked to its parent through ParentId, carrying a value and its
 * default, a list of choices, and display, check, lock and enabled flags.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace PriraTor.Desktop.UI.WinForms.Controls
{
    internal interface IPropertyAndCategory
    {
        string Id { get; }
        string ParentId { get; }
        
        string DisplayName { get; set; }
        string Description { get; }
        
        string Value { get; set; }
        string DefaultValue { get; }

        bool Checked { get; set; }

        IList<string> ValueList { get; set; }

        bool Expanded { get; set; }

        bool Visible { get; set; }

        /// <summary>
        /// IsParent and IsCategory are separate flags, so each must be checked on its own.
        /// </summary>
        bool IsParent { get; }
        bool IsCategory { get; }

        bool Locked { get; set; }
        bool Enabled { get; set; }
    }
}
