/*
 * A KFI browse action that lets the user write a note in a form, then stores the note's title as
 * the field's display value and its text as the field's hidden value. SettingDefinitions registers
 * a hidden FormPosition setting. LoadSettings reads that setting back, and ShowBrowseDialog passes
 * it to the window manager when it shows AddNote_Form. If the field already holds a value,
 * UpdateFieldValues asks whether to append, overwrite or keep it. Both lists are then rebuilt with
 * the single resulting value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Connectors.VelviNix.Ecm.UI.Forms;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions
{
    //
    // RowGroup CodeBlock: ActionUsage
    // RowType: RowGroup
    // Background: #d0dcd4
    // Notes: VelviNix can optionally associate notes with the selected object.
    // RowGroup Begin: Initialization
    class AddNoteProvider : IKfiBrowse
    {
        //
        // This class inherits the action type from IKfiBrowse so it acts as a KFI browser type.
        //
        // RowGroup End: 
        
        //
        // RowGroup Begin: Settings
        const string FORM_POSITION = "FormPosition";

        //
        // Settings used by the action provider defined by the user in the SettingDefinitions method so the
        // user of the Form Designer can setup the connection to the server.
        //
        public bool SettingDefinitions(IContext context, ISettings kfi_field_settings)
        {
            kfi_field_settings.AddTextSetting (FORM_POSITION, "Form Position");
            // Hidden from the Form Designer's user. The setting still exists, so LoadSettings can
            // read it and ShowDialog can use it as the form position.
            kfi_field_settings[FORM_POSITION].Visible = false;
            return true;
        }

        /// <summary>
        /// Copies the ISetting object itself rather than its value, so the window manager receives
        /// the setting as a whole.
        /// </summary>
        static AddNoteProviderSettings LoadSettings (ISettings action_settings)
        {
            return new AddNoteProviderSettings
            {
                FormPosition = action_settings[FORM_POSITION]
            };
        }

        // RowGroup End: 

        IClientConnector _connector;

        public AddNoteProvider(IClientConnector connector)
        {
            _connector = connector;
        }

        // RowGroup Begin: Callbacks

        // CodeBlock: TypeCallback
        public ActionResult FieldReturnsHiddenData (IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data)
        {
            // Reports true because ShowBrowseDialog writes the note text into hidden_values
            // alongside the title.
            returns_hidden_data = true;
            return ActionResult.Success;
        }

        public ActionResult GetKfiFieldType(IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type)
        {
            field_type = KfiFieldTypes.Text;
            return ActionResult.Success;
        }
        // RowGroup End: 

        // RowGroup Begin: CodeBlock: AddNoteDataSelect
        public ActionResult ShowBrowseDialog (IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values)
        {
            try
            {
                // When no client can be created, the method returns Fail before any form is shown,
                // and both lists stay untouched.
                if (!_connector.CreateClient(context, connection_settings, out var client))
                {
                    // CreateClient logs this error, no need to do so again, return fail to cancel the browse
                    return ActionResult.Fail;
                }

                var settings = LoadSettings(kfi_field_settings);

                var schema = _connector.LoadDocumentSchemaOrNull(connection_settings);

                using (var form = new AddNote_Form(context, client, schema))
                {
                    context.Logger.LogInformation("Showing AddNote_Form");

                    var dialogResult = context
                        .GetService<IWindowManager>()
                        .ShowDialog(form, settings.FormPosition, context.OwnerWindowHandle);

                    // Any result other than OK falls through to Cancel and leaves display_values
                    // and hidden_values as they were.
                    if (dialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        // FirstOrDefault yields null for an empty list. UpdateFieldValues treats a
                        // null existing value as empty, so the new values are simply assigned.
                        var field_value = display_values.FirstOrDefault();
                        var hidden_field_value = hidden_values.FirstOrDefault();

                        // Every pipe is removed, so a title such as "a|b" becomes "ab". This keeps
                        // entered text from containing the " || " separator used when notes are
                        // appended. A null title or text becomes an empty string.
                        var new_value = form.NoteTitle?.Replace("|", "") ?? string.Empty;
                        var new_hidden_value = form.NoteText?.Replace("|", "") ?? string.Empty;

                        // Example: existing "Call"/"x" and new "Follow"/"y". Append gives "Call ||
                        // Follow" and "x || y". Overwrite gives "Follow" and "y". Cancel keeps
                        // "Call" and "x".
                        UpdateFieldValues(context, "Existing Note(s) Detected", " || ", new_value, new_hidden_value, ref field_value, ref hidden_field_value);

                        // After a successful dialog, each list holds exactly one element, even if
                        // it held several before.
                        display_values.Clear();
                        display_values.Add(field_value);

                        hidden_values.Clear();
                        hidden_values.Add(hidden_field_value);

                        return ActionResult.Success;
                    }
                }

                return ActionResult.Cancel;
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace, shown to the user, and turned into
                // Fail rather than thrown to the caller.
                context.Logger.LogWarning(ex, ex.ToString());
                context.LogUserErrorMessage("ShowBrowseDialog Ex: " + ex.Message); 
                return ActionResult.Fail;
            }
        }
        // RowGroup End: 

        void UpdateFieldValues(IContext context, string update_prompt_message, string delimiter, string new_value, string new_hidden_value, ref string field_value, ref string hidden_field_value)
        {
            // These values match the positions of the three buttons in the array below. The switch
            // treats the returned option as that zero-based position.
            const int OPTION_APPEND = 0;
            const int OPTION_OVERWRITE = 1;
            const int OPTION_CANCEL = 2;

            // The user is prompted only when both the new title and the existing display value are
            // non-empty; the existing hidden value is not checked. Otherwise the new pair replaces
            // the old pair outright.
            if (!string.IsNullOrEmpty(new_value) && !string.IsNullOrEmpty(field_value))
            {
                var buttons = new CustomMessageBoxButton[]
                {
                    new CustomMessageBoxButton("_Append To", "", true),
                    new CustomMessageBoxButton("_Overwrite", "", true),
                    new CustomMessageBoxButton("_Cancel", "", true)
                };

                int option = context.GetService<IFormTools>().ShowCustomMessageBox("", update_prompt_message, buttons, CustomMessageBoxIcons.QuestionIcon, 0, 2, context.OwnerWindowHandle);
                // A returned value other than 0 or 1 matches no assignment, so both values stay
                // unchanged.
                switch (option)
                {
                    case OPTION_APPEND:
                        field_value += $"{delimiter}{new_value}";
                        hidden_field_value += $"{delimiter}{new_hidden_value}";
                        break;
                    case OPTION_OVERWRITE:
                        field_value = new_value;
                        hidden_field_value = new_hidden_value;
                        break;
                    // Cancel keeps the existing display and hidden values.
                    case OPTION_CANCEL:
                        break; 
                }
            }
            else
            {
                field_value = new_value;
                hidden_field_value = new_hidden_value;
            }
        }
    }

    class AddNoteProviderSettings
    {
        public ISetting FormPosition { get; set; }
    }
}
