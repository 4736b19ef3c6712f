/*
 * Defines eighteen named action settings in nine pairs, each a checkbox flag matched with a text
 * value: collection, title, summary, description, keywords, author and three custom values.
 * SettingDefinitions registers every pair on a settings collection and then hides all of them. An
 * instance wraps such a collection and exposes each setting as a typed property that reads or
 * writes it by its constant name, with no caching. Because each accessor indexes the collection by
 * name, the settings must already be registered before any property is used.
 */
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.DocuShare.Common;

/// <summary>
/// Forms settings for the output form
/// </summary>
public class OutputFormSettings
{
    #region Constants
    /// <summary>
    /// These names are the keys used both when SettingDefinitions registers the settings and when
    /// the properties look them up, so the two must stay identical; each REUSE_ key is followed by
    /// the value key it pairs with.
    /// </summary>
    internal const string REUSE_DOCUSHARE_COLLECTION = "ReuseDocushareCollection";
    internal const string DOCUSHARE_COLLECTION = "DocushareCollection";
    internal const string REUSE_DOCUSHARE_TITLE = "ReuseDocushareTitle";
    internal const string DOCUSHARE_TITLE = "DocushareTitle";
    internal const string REUSE_DOCUSHARE_SUMMARY = "ReuseDocushareSummary";
    internal const string DOCUSHARE_SUMMARY = "DocushareSummary";
    internal const string REUSE_DOCUSHARE_DESCRIPTION = "ReuseDocushareDescription";
    internal const string DOCUSHARE_DESCRIPTION = "DocushareDescription";
    internal const string REUSE_DOCUSHARE_KEYWORDS = "ReuseDocushareKeywords";
    internal const string DOCUSHARE_KEYWORDS = "DocushareKeywords";
    internal const string REUSE_DOCUSHARE_AUTHOR = "ReuseDocushareAuthor";
    internal const string DOCUSHARE_AUTHOR = "DocushareAuthor";
    /// <summary>
    /// The custom-field flags are named CustomField while their paired text settings are named
    /// CustomValue, so the pairing follows the number and not the wording.
    /// </summary>
    internal const string REUSE_DOCUSHARE_CUSTOM_FIELD1 = "ReuseDocushareCustomField1";
    internal const string DOCUSHARE_CUSTOM_VALUE1 = "DocushareCustomValue1";
    internal const string REUSE_DOCUSHARE_CUSTOM_FIELD2 = "ReuseDocushareCustomField2";
    internal const string DOCUSHARE_CUSTOM_VALUE2 = "DocushareCustomValue2";
    internal const string REUSE_DOCUSHARE_CUSTOM_FIELD3 = "ReuseDocushareCustomField3";
    internal const string DOCUSHARE_CUSTOM_VALUE3 = "DocushareCustomValue3";
    #endregion

    #region Properties
    /// <summary>
    /// Every reuse flag reads and writes the Checked state of a checkbox setting, never its text
    /// Value.
    /// </summary>
    internal bool ReuseDocushareCollection
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_COLLECTION);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_COLLECTION, value);
    }

    /// <summary>
    /// Every text property goes through GetStringSettingValue without a default, so an empty stored
    /// value is read back as null rather than as an empty string.
    /// </summary>
    internal string DocushareCollection
    {
        get => GetStringSettingValue(DOCUSHARE_COLLECTION);
        set => SetStringSettingValue(DOCUSHARE_COLLECTION, value);
    }

    internal bool ReuseDocushareTitle
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_TITLE);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_TITLE, value);
    }

    internal string DocushareTitle
    {
        get => GetStringSettingValue(DOCUSHARE_TITLE);
        set => SetStringSettingValue(DOCUSHARE_TITLE, value);
    }

    internal bool ReuseDocushareSummary
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_SUMMARY);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_SUMMARY, value);
    }

    internal string DocushareSummary
    {
        get => GetStringSettingValue(DOCUSHARE_SUMMARY);
        set => SetStringSettingValue(DOCUSHARE_SUMMARY, value);
    }

    internal bool ReuseDocushareDescription
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_DESCRIPTION);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_DESCRIPTION, value);
    }

    internal string DocushareDescription
    {
        get => GetStringSettingValue(DOCUSHARE_DESCRIPTION);
        set => SetStringSettingValue(DOCUSHARE_DESCRIPTION, value);
    }

    internal bool ReuseDocushareKeywords
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_KEYWORDS);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_KEYWORDS, value);
    }

    internal string DocushareKeywords
    {
        get => GetStringSettingValue(DOCUSHARE_KEYWORDS);
        set => SetStringSettingValue(DOCUSHARE_KEYWORDS, value);
    }

    internal bool ReuseDocushareAuthor
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_AUTHOR);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_AUTHOR, value);
    }

    internal string DocushareAuthor
    {
        get => GetStringSettingValue(DOCUSHARE_AUTHOR);
        set => SetStringSettingValue(DOCUSHARE_AUTHOR, value);
    }

    /// <summary>
    /// Custom flag 1 pairs with DocushareCustomValue1; flags 2 and 3 follow the same numbering.
    /// </summary>
    internal bool ReuseDocushareCustomField1
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_CUSTOM_FIELD1);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_CUSTOM_FIELD1, value);
    }

    internal string DocushareCustomValue1
    {
        get => GetStringSettingValue(DOCUSHARE_CUSTOM_VALUE1);
        set => SetStringSettingValue(DOCUSHARE_CUSTOM_VALUE1, value);
    }

    internal bool ReuseDocushareCustomField2
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_CUSTOM_FIELD2);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_CUSTOM_FIELD2, value);
    }

    internal string DocushareCustomValue2
    {
        get => GetStringSettingValue(DOCUSHARE_CUSTOM_VALUE2);
        set => SetStringSettingValue(DOCUSHARE_CUSTOM_VALUE2, value);
    }

    internal bool ReuseDocushareCustomField3
    {
        get => GetBooleanSettingValue(REUSE_DOCUSHARE_CUSTOM_FIELD3);
        set => SetBooleanSettingValue(REUSE_DOCUSHARE_CUSTOM_FIELD3, value);
    }

    internal string DocushareCustomValue3
    {
        get => GetStringSettingValue(DOCUSHARE_CUSTOM_VALUE3);
        set => SetStringSettingValue(DOCUSHARE_CUSTOM_VALUE3, value);
    }
    #endregion

    #region Private Members
    /// <summary>
    /// The collection that every property reads from and writes to directly, so changes made
    /// through a property show up in it immediately.
    /// </summary>
    public ISettings ActionSettings { get; }
    #endregion
    #region Constructor
    /// <summary>
    /// Constructor for the OutputFormSettings class.
    /// Needs the ActionSettings collection in order to generate all the settings for the action.
    /// </summary>
    /// <param name="action_settings">Action Settings Collection,</param>
    public OutputFormSettings(ISettings action_settings)
    {
        // Stored as given, with no null check; a null collection only causes an error when a
        // property is first read or written.
        ActionSettings = action_settings;
    }
    #endregion

    /// <summary>
    /// Returns the stored text, or default_value when that text is null or empty. For example,
    /// stored "" with no default gives null, while stored "Reports" gives "Reports".
    /// </summary>
    private string GetStringSettingValue(string setting_name, string default_value = null)
    {
        // The lookup is by name, so the setting must have been registered, as SettingDefinitions
        // does.
        var value = ActionSettings[setting_name].Value;

        if(string.IsNullOrEmpty(value))
        {
            value = default_value;
        }

        return value;
    }

    /// <summary>
    /// Writes the value unchanged, so assigning "" stores an empty string that the getter later
    /// returns as null.
    /// </summary>
    private void SetStringSettingValue(string setting_name, string setting_value)
    {
        ActionSettings[setting_name].Value = setting_value;
    }

    /// <summary>
    /// Reads the checkbox state, which is where the boolean settings keep their value.
    /// </summary>
    private bool GetBooleanSettingValue(string setting_name)
    {
        return ActionSettings[setting_name].Checked;
    }

    private void SetBooleanSettingValue(string setting_name, bool setting_value)
    {
        ActionSettings[setting_name].Checked = setting_value;
    }

    #region Static Methods

    /// <summary>
    /// Definition for the connector settings, must be defined and implemented by every connector
    /// </summary>
    /// <param name="context">Passed in context information</param>
    /// <param name="output_settings">The settings collection for the action.</param>
    /// <returns>true if successful</returns>
    public static bool SettingDefinitions(IContext context, ISettings output_settings)
    {
        // Each checkbox is added immediately before its text setting, which keeps every pair
        // together in registration order.
        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_COLLECTION);

        output_settings.AddTextSetting(DOCUSHARE_COLLECTION);

        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_TITLE);

        output_settings.AddTextSetting(DOCUSHARE_TITLE);

        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_SUMMARY);

        output_settings.AddTextSetting(DOCUSHARE_SUMMARY);

        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_DESCRIPTION);

        output_settings.AddTextSetting(DOCUSHARE_DESCRIPTION);

        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_KEYWORDS);

        output_settings.AddTextSetting(DOCUSHARE_KEYWORDS);

        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_AUTHOR);

        output_settings.AddTextSetting(DOCUSHARE_AUTHOR);

        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_CUSTOM_FIELD1);

        output_settings.AddTextSetting(DOCUSHARE_CUSTOM_VALUE1);

        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_CUSTOM_FIELD2);

        output_settings.AddTextSetting(DOCUSHARE_CUSTOM_VALUE2);

        output_settings.AddCheckBoxSetting(REUSE_DOCUSHARE_CUSTOM_FIELD3);

        output_settings.AddTextSetting(DOCUSHARE_CUSTOM_VALUE3);

        // To start with all settings are hidden.
        output_settings[REUSE_DOCUSHARE_COLLECTION].Visible = false;
        // A setting added above needs a matching line in this block; otherwise it will not start
        // hidden like the others.
        output_settings[DOCUSHARE_COLLECTION].Visible = false;
        output_settings[REUSE_DOCUSHARE_TITLE].Visible = false;
        output_settings[DOCUSHARE_TITLE].Visible = false;
        output_settings[REUSE_DOCUSHARE_SUMMARY].Visible = false;
        output_settings[DOCUSHARE_SUMMARY].Visible = false;
        output_settings[REUSE_DOCUSHARE_DESCRIPTION].Visible = false;
        output_settings[DOCUSHARE_DESCRIPTION].Visible = false;
        output_settings[REUSE_DOCUSHARE_KEYWORDS].Visible = false;
        output_settings[DOCUSHARE_KEYWORDS].Visible = false;
        output_settings[REUSE_DOCUSHARE_AUTHOR].Visible = false;
        output_settings[DOCUSHARE_AUTHOR].Visible = false;
        output_settings[REUSE_DOCUSHARE_CUSTOM_FIELD1].Visible = false;
        output_settings[DOCUSHARE_CUSTOM_VALUE1].Visible = false;
        output_settings[REUSE_DOCUSHARE_CUSTOM_FIELD2].Visible = false;
        output_settings[DOCUSHARE_CUSTOM_VALUE2].Visible = false;
        output_settings[REUSE_DOCUSHARE_CUSTOM_FIELD3].Visible = false;
        output_settings[DOCUSHARE_CUSTOM_VALUE3].Visible = false;

        // Returns true unconditionally; any exception from the Add calls or the indexer propagates
        // to the caller.
        return true;
    }

    #endregion
}
