using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Core
{
    /// <summary>
    /// Defines the interface for a single connector setting.
    /// </summary>
    /// <remarks>
    /// This is used to construct the connector settings dialog.
    /// </remarks>
    public interface ISettingBase
    {
        /// <summary>
        /// Unique Identifier.
        /// </summary>
        /// <remarks>
        /// <para>This needs to be unique for the type of connector.  It will be associated with the job profile.</para>
        /// <para>Example: user sets this setting 'a', it will only for that connector in the job profile.</para>
        /// </remarks>
        string Id { get; }
        /// <summary>
        /// Text that user will see.
        /// </summary>
        string DisplayName { get; set; }
        /// <summary>
        /// Actual value of setting.
        /// </summary>
        string Value { get; set; }
        /// <summary>
        /// (OPTIONAL) Set/Clear the checkbox or the checked state.
        /// </summary>
        bool Checked { get; set; }
        /// <summary>
        /// <para>Preferred way to set the value.</para>
        /// <para>This value will only be used if the "value" is EMPTY.</para>
        /// </summary>
        string DefaultValue { get; set; }
        /// <summary>
        /// <para>(OPTIONAL) Some settings need to display a 'list of values' for the user to select.</para>
        /// <para>In the connector settings dialog, this will be a combobox.  In SmartSearch, this will be a 'dropdown'.</para>
        /// <para>This MUST be a IEnumerable&lt;string&gt;</para>
        /// </summary>
        IEnumerable<string> LookupValues { get; set; }
        /// <summary>
        /// <para>(OPTIONAL) Provides connector authors a means to provide general information about the setting.</para> 
        /// </summary>
        /// <remarks>
        /// <para>In the connector settings dialog, it will display the tooltip to the user.</para>
        /// <para>In SmartSearch, it should display the text in an 'info' icon that user can hover over.</para>
        /// </remarks>
        string Tooltip { get; set; }
    }
}
