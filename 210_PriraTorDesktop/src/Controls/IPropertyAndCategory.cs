/*
 * Contract for an entry linked to a parent by ParentId. It exposes read-only identity, description
 * and default, plus settable name, value, value list and flags for checked, expanded, visible,
 * locked and enabled.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace PriraTor.Desktop.Controls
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

        bool IsParent { get; }

        bool IsCategory { get; }

        bool Locked { get; set; }
        
        bool Enabled { get; set; }
    }
}
