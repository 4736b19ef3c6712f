using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;

using PriraTor.Connectors.VelviNix.Ecm.Common;
using PriraTor.Connectors.VelviNix.Ecm.Library;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    //
    // RowGroup CodeBlock: ActionUsage
    // RowType: RowGroup
    // Background: #ffffff
    // RowGroup Begin: Initialization
    class ChooseGroupProvider : IKfiBrowse
    {
        //
        // This class inherits the action type from IKfiBrowse so it acts as a KFI browser type.
        //
        // RowGroup End: 
        
        //
        // RowGroup Begin: Settings
        const string MEMBER_NAMES = "MemberNames";
        const string FORM_POSITION = "FormPosition";

        //
        // Settings used by the action provider defined by the user in the SettingDefinitions method so the
        // user of the Form Designer can setup the connection to the server.
        //
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            // The member list is stored as one string of names joined by "||"; LoadSettings splits
            // it again with the same separator.
            kfi_field_settings.AddBrowseSetting (MEMBER_NAMES, "Member Names", "Select the members that should be displayed when browsing users/groups, or leave blank to allow all.");
            kfi_field_settings.AddTextSetting (FORM_POSITION, "");
            kfi_field_settings[FORM_POSITION].Visible = false;

            // The handler is added on each call, so calling SettingDefinitions again on the same
            // settings object attaches it more than once.
            kfi_field_settings.SettingBrowsing += OnBrowseSetting;
            return true;
        }

        // RowGroup End: 

        IClientConnector _connector;

        public ChooseGroupProvider(IClientConnector connector)
        {
            _connector = connector;
        }

        // RowGroup Begin: Callbacks

        // CodeBlock: TypeCallback
        public ActionResult FieldReturnsHiddenData (IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            returns_hidden_data = false;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Text;
            return ActionResult.Success;
        }
        // RowGroup End: 

        // RowGroup Begin: CodeBlock: ChooseGroupDataSelect
        public ActionResult ShowBrowseDialog (IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    // CreateClient logs this error, no need to do so again, return fail to cancel the browse
                    return ActionResult.Fail;
                }
                
                var settings = LoadSettings(kfi_field_settings);

                context.Logger.LogInformation("Executing BrowseMembers");

                // An empty MemberNames list means the user may choose from all members, as the
                // setting's help text says.
                var val = Utilities.BrowseMembers(context, client, "Choose Group", settings.MemberNames, context.OwnerWindowHandle, settings.FormPosition);
                if (val.Success)
                {
                    display_values.Clear();
                    display_values.Add(val.Value);
                    return ActionResult.Success;
                }

                context.LogUserErrorMessage(val.ErrorMessage);
                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message); 
                return ActionResult.Fail;
            }
        }
        // RowGroup End: 

        static ChooseGroupProviderSettings LoadSettings (ISettings action_settings)
        {
            // A null setting value gives an empty array, and empty entries are dropped. Example:
            // "a||||b" becomes ["a","b"].
            return new ChooseGroupProviderSettings
            {
                MemberNames = action_settings[MEMBER_NAMES].Value?.Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>(), 
                FormPosition = action_settings[FORM_POSITION]
            };
        }

        void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
        {
            try
            {
                // Only the MemberNames setting has a custom browse; other settings fall through
                // untouched.
                if (e.CurrentSetting.Id == MEMBER_NAMES)
                {
                    if (!_connector.CreateClient (e.Context, e.ConnectionSettings, out var client))
                    {
                        // CreateClient logs this error, no need to do so again so just cancel the setting browse
                        e.Cancel = true;
                        return;
                    }

                    e.Context.Logger.LogInformation("Calling SelectMembersUnfiltered");
                                
                    var member_names = Utilities.SelectMembersUnfiltered (e.Context, client, "Select one or more members", null, e.Context.OwnerWindowHandle);
                    // NewValue is set only on success, so a cancelled selection keeps the earlier
                    // value.
                    if (member_names.Success)
                        e.NewValue = string.Join("||", member_names.Value);
                }
            }
            catch (Exception ex)
            {
                e.Context.Logger.LogWarning(ex, ex.ToString());
                e.Context.LogUserErrorMessage("OnBrowseSetting Ex: " + ex.Message);
                // Cancelling the setting browse on error leaves the stored value as it was.
                e.Cancel = true;
            }
        }
    }

    class ChooseGroupProviderSettings
    {
        public IReadOnlyList<string> MemberNames { get; set; }
        public ISetting FormPosition { get; set; }
    }
}
