/*
 * Shows modal Objective browse dialogs and turns the user's choice into a single string value. It
 * also parses those strings back into their parts, classifies object ids, caches tree-node icons
 * in an ImageList, and reads or writes catalogue field values. Every dialog method follows the
 * same path: log, resolve services from the context, show the form inside a using block, and map
 * the DialogResult to an ActionResult. On OK the value comes from BuildObjectIdString,
 * BuildKeywordIdString or the workflow serialiser. The field methods block on the async
 * EcmHttpClient calls, fetching the object first and then choosing the type-specific fields
 * endpoint from the runtime type of the response. Building and splitting share the same delimiter
 * constant, so a string produced here can be split back into name and id.
 */
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.Settings;
using PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Resources;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.UI;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Extensions;
using PriraTor.ObjectiveEcmApi.Models.Options;
using PriraTor.ObjectiveEcmApi.Models.Responses;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Forms.FolderBrowse_Form;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Common
{
    public static class ObjectiveHelper
    {
        /// <summary>
        /// Joins a name and an id into one value, with a space on each side, in BuildObjectIdString
        /// and BuildKeywordIdString. SplitObjectIdString and IsObjectIdString look for the same
        /// text, so changing it means strings built with the old text no longer split.
        /// </summary>
        private const string OBJECT_NAME_ID_DELIMITER = "-obj$ID";
        /// <summary>
        /// Separates several built values in FormatObjectIdsResult. SplitObjectIdString does not
        /// split on it, so a joined multi-selection string must be cut apart on this text before
        /// each piece is split.
        /// </summary>
        private const string OBJECT_STRING_DELIMITER = " || ";

        #region Object Action Dialogs

        /// <summary>
        /// Show the Document Types Browse Form to select an Objective Document Type
        /// </summary>
        /// <param name="context"></param>
        /// <param name="client"></param>
        /// <param name="settings"></param>
        /// <param name="value_type"></param>
        /// <returns></returns>
        internal static (PriraTor.Connectors.Sdk.Client.ActionResult, string?) ShowDocumentTypesForm(PriraTor.Connectors.Sdk.Client.IContext context, PriraTor.ObjectiveEcmApi.EcmHttpClient client, DocTypeBrowseFormSettings settings, ReturnValueTypeEnum value_type)
        {
            // Everything, including service lookup and form construction, sits inside the try. Any
            // exception is logged and returned as Failed with a null value instead of reaching the
            // caller.
            try
            {
                context.Logger.LogInformation("Loading Document Types Form");

                // The window manager is resolved from the context's services and handed to the
                // form; nothing else in this method uses it.
                var window_manager = context.GetService<IWindowManager>();

                // The using block disposes the form on every exit path, whether the method returns
                // OK, returns a converted result or throws.
                using (DocTypeBrowse_Form form = new DocTypeBrowse_Form(context.Logger, window_manager, client))
                {
                    // Blocks until the dialog closes. The owner handle from the context parents
                    // the modal window, and the tuple carries both the close reason and the chosen
                    // item.
                    var (dialog_result, selection) = form.ShowDialog(settings, context.OwnerWindowHandle);

                    if (dialog_result == DialogResult.OK)
                    {
                        // Only an OK result reads the selection. Its name and id are shaped by
                        // value_type; for example, ObjectIdNameString with name "Reports" and id
                        // "AB12" gives "Reports -obj$ID AB12".
                        string back_to_value = BuildObjectIdString(context.Logger, value_type, selection.Name, selection.Id);

                        return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.OK, back_to_value);
                    }

                    // Any non-OK close reaches here: Cancel becomes Cancel, every other
                    // DialogResult becomes Failed, and no value is returned.
                    return (DialogResultConvert(dialog_result), null);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.Failed, null);
            }
        }

        /// <summary>
        /// Build the object ID string for the requested return value type
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="value_type"></param>
        /// <param name="object_name"></param>
        /// <param name="object_id"></param>
        /// <returns></returns>
        internal static string BuildObjectIdString(ILogger logger, ReturnValueTypeEnum value_type, string object_name, string object_id)
        {
            // Starting from an empty string means any value_type not handled by the switch yields
            // "" rather than null.
            string idstring = "";

            try
            {
                switch (value_type)
                {
                    case ReturnValueTypeEnum.ObjectIdString:
                        // Id only, with no name and no delimiter. SplitObjectIdString decides
                        // whether such a single token is an id or a name through
                        // ObjectIdentifiers.StartsWithAny.
                        idstring = object_id;
                        break;

                    case ReturnValueTypeEnum.ObjectIdNameString:
                        // The spaces around the delimiter are removed again by the Trim calls in
                        // SplitObjectIdString, so "Reports -obj$ID AB12" splits back to "Reports"
                        // and "AB12".
                        idstring = $"{object_name} {OBJECT_NAME_ID_DELIMITER} {object_id}";
                        break;

                    case ReturnValueTypeEnum.ObjectNameString:
                        // Name only. When this value is split back, it becomes a name only if it
                        // does not start with one of the ObjectIdentifiers prefixes.
                        idstring = object_name;
                        break;
                }

                return idstring;
            }
            catch (Exception ex)
            {
                // Failures are logged as warnings and reported as an empty string. Callers cannot
                // tell this apart from an unhandled value_type.
                logger.LogWarning(ex, ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Only OK and Cancel keep their meaning; No, Abort, Retry, Ignore, None and the other
        /// DialogResult values all become Failed.
        /// </summary>
        private static PriraTor.Connectors.Sdk.Client.ActionResult DialogResultConvert(DialogResult dialog_result)
        {
            switch (dialog_result)
            {
                case DialogResult.OK:
                    return PriraTor.Connectors.Sdk.Client.ActionResult.OK;

                case DialogResult.Cancel:
                    return PriraTor.Connectors.Sdk.Client.ActionResult.Cancel;

                default:
                    return PriraTor.Connectors.Sdk.Client.ActionResult.Failed;
            }
        }

        /// <summary>
        /// Build the Object Name and Object ID components from the object ID string (Object Name -obj$ID Object Id)
        /// O = Object (Repository, Folder, Catalogue, Document, etc.)
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="object_id_string"></param>
        /// <param name="object_name"></param>
        /// <param name="object_id"></param>
        internal static void SplitObjectIdString(ILogger logger, string object_id_string, out string object_name, out string object_id)
        {
            // Delegates to the five-argument overload and drops the version number, so a trailing
            // ",n" on the id is still stripped from object_id.
            SplitObjectIdString(logger, object_id_string, out object_name, out object_id, out string version_number);
        }

        /// <summary>
        /// Overloaded. Build the Object Name and Object ID components from the object ID string (Object Name -obj$ID Object Id)
        /// Return Version number if set
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="object_id_string"></param>
        /// <param name="object_name"></param>
        /// <param name="object_id"></param>
        /// <param name="version_number"></param>
        internal static void SplitObjectIdString(ILogger logger, string object_id_string, out string object_name, out string object_id, out string version_number)
        {
            // All three outputs are set to "" first. Each early return, invalid input or caught
            // exception therefore leaves empty strings rather than partial values from an earlier
            // call.
            object_name = "";
            object_id = "";
            version_number = "";

            try
            {
                // Null, empty or whitespace input returns three empty strings without logging
                // anything.
                if (string.IsNullOrWhiteSpace(object_id_string))
                {
                    return;
                }
                // StringSplitOptions.None keeps empty pieces. "Reports -obj$ID" therefore yields
                // two items, and the id ends up "" after trimming, rather than falling into the
                // single-token branch.
                string[] items = object_id_string.Split(new string[] { OBJECT_NAME_ID_DELIMITER }, StringSplitOptions.None);
                // A single item means the delimiter is absent. The whole string is then either a
                // bare id or a bare name, and is not trimmed.
                if (items.Length == 1)
                {
                    // we have only the ID
                    // if the fist char is an agreed "object" we are dealing with the ID
                    // otherwise we assume it to be a name.
                    if (ObjectIdentifiers.StartsWithAny(object_id_string))
                    {
                        object_name = "";
                        object_id = object_id_string;
                    }
                    else
                    {
                        object_name = object_id_string;
                        object_id = "";
                    }
                }
                else if (items.Length == 2)
                {
                    // The two-part form is the one written by BuildObjectIdString and
                    // BuildKeywordIdString; trimming undoes the spaces they put around the
                    // delimiter.
                    object_name = items[0].Trim();
                    object_id = items[1].Trim();
                }
                else
                {
                    // Three or more pieces mean the delimiter occurs more than once, as when a
                    // name itself contains it. The outputs stay empty and the version check is
                    // skipped.
                    logger.LogWarning("Object ID string is invalid: " + object_id_string);
                    return;
                }

                // 2.7.15 Added to accommodate explicit version numbers (Find File)
                if (object_id.Contains(","))
                {
                    string[] object_id_and_version = object_id.Split(',');
                    object_id = object_id_and_version[0];
                    version_number = object_id_and_version[1];
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so the caller sees whatever values had been
                // assigned by then instead of an error.
                logger.LogWarning(ex, ex.ToString());
            }
        }

        /// <summary>
        /// Analyses the object ID for responding to the required method (Get or Put)
        /// Fields are applicable to Catalogues, Documents, Cabinets and Drawers 
        /// </summary>
        /// <param name="object_id">The Object Id of the item</param>
        /// <returns>An Object type ENum</returns>
        internal static ObjectTypeEnum GetObjectTypeFromObjectId(string object_id)
        {
            // DO NOT USE LOGGING in this method it is called in external code blocks (Events).
            var match = System.Text.RegularExpressions.Regex.Match(object_id, @"^(?<prefix>[a-z]*)?[A-Z]{1,2}\d+$");

            // The pattern needs an optional run of lowercase letters, then one or two uppercase
            // letters, then at least one digit, anchored at both ends. Empty ids, ids with a
            // ",version" suffix or with spaces do not match and throw. A null id makes Regex.Match
            // throw ArgumentNullException.
            if (!match.Success)
            {
                throw new Exception($"Invalid object type id: {object_id}");
            }

            // Only the lowercase run is captured, and it is upper-cased to compare with the table
            // below. The uppercase letters before the digits are never part of the prefix. So
            // "dkwlAB5" gives "DKWL" and KeywordLibrary, "fA1" gives "F" and Folder, "AB12" gives
            // "" and Document, and "xA1" gives "X" and Unknown. An unmatched group's Value is
            // already "", so the fallback only guards the type.
            var prefix = (match.Groups["prefix"].Value ?? string.Empty).ToUpperInvariant();

            return prefix switch
            {
                "" => ObjectTypeEnum.ObjectTypeDocument,
                "C" => ObjectTypeEnum.ObjectTypeCatalogue,
                "DKWL" => ObjectTypeEnum.ObjectTypeKeywordLibrary,
                "DOTD" => ObjectTypeEnum.ObjectTypeSystemObjectType,
                "DUOT" => ObjectTypeEnum.ObjectTypeCustomObjectType,
                "EOBJ" => ObjectTypeEnum.ObjectTypeElectronicObject,
                "F" => ObjectTypeEnum.ObjectTypeFolder,
                "Q" => ObjectTypeEnum.ObjectTypeFile,
                "J" => ObjectTypeEnum.ObjectTypeFilePart,
                "K" => ObjectTypeEnum.ObjectTypeKeyword,
                "R" => ObjectTypeEnum.ObjectTypeRepository,
                "T" => ObjectTypeEnum.ObjectTypeCustomField,
                "TSYS" => ObjectTypeEnum.ObjectTypeSystemField,
                "G" => ObjectTypeEnum.ObjectTypeGroup,
                "U" => ObjectTypeEnum.ObjectTypeUser,

                // all others
                _ => ObjectTypeEnum.ObjectTypeUnknown,
            };
        }

        /// <summary>
        /// Test to see whether the input value string is an ObjectID based on the agreed name -obj$ID delimiter
        /// </summary>
        /// <param name="input_value"></param>
        /// <returns></returns>
        internal static bool IsObjectIdString(string input_value)
        {
            // Only checks for the delimiter text, so a bare id such as "AB12" returns false even
            // when it is a valid id. A null input_value throws here.
            if (input_value.Contains(OBJECT_NAME_ID_DELIMITER))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Show Objective Folder browse dialog, with option to use advanced search control
        /// </summary>
        /// <param name="client"></param>
        /// <param name="context"></param>
        /// <param name="settings"></param>
        /// <param name="search_dialog_service"></param>
        /// <param name="value_type"></param>
        /// <returns></returns>
        internal static (PriraTor.Connectors.Sdk.Client.ActionResult, string?) ShowObjectiveFolderBrowseForm(PriraTor.Connectors.Sdk.Client.IContext context, PriraTor.ObjectiveEcmApi.EcmHttpClient client, FolderBrowseFormSettings settings, UI.SearchObjectsDialogService? search_dialog_service, ReturnValueTypeEnum value_type)
        {
            // Same flow as ShowDocumentTypesForm, but the folder form also receives IFormTools and
            // the search dialog service. That service may be null, and the form receives it as
            // given.
            try
            {
                context.Logger.LogInformation("Loading Objective Folder Browse Form");

                var window_manager = context.GetService<IWindowManager>();
                // Resolved alongside the window manager; it is passed only to the folder form.
                var form_tools = context.GetService<IFormTools>();

                using (FolderBrowse_Form form = new FolderBrowse_Form(context.Logger, window_manager, form_tools, search_dialog_service, client))
                {
                    var (dialog_result, selection) = form.ShowDialog(settings, context.OwnerWindowHandle);

                    if (dialog_result == DialogResult.OK)
                    {
                        // The folder selection's name and id go through the same value_type
                        // shaping as the other browse dialogs, so folder values split back the
                        // same way.
                        string back_to_value = BuildObjectIdString(context.Logger, value_type, selection.Name, selection.Id);

                        return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.OK, back_to_value);
                    }

                    return (DialogResultConvert(dialog_result), null);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.Failed, null);
            }
        }

        /// <summary>
        /// Show Objective Group/User browse dialog
        /// </summary>
        /// <param name="context"></param>
        /// <param name="client"></param>
        /// <param name="settings"></param>
        /// <param name="value_type"></param>
        /// <returns></returns>
        internal static (PriraTor.Connectors.Sdk.Client.ActionResult, string?) ShowObjectiveGroupUserBrowseForm(PriraTor.Connectors.Sdk.Client.IContext context, PriraTor.ObjectiveEcmApi.EcmHttpClient client, GroupUserBrowseFormSettings settings, ReturnValueTypeEnum value_type)
        {
            try
            {
                // Group and user selections share one dialog. The returned value does not record
                // which of the two was chosen; GetObjectTypeFromObjectId can classify the id
                // afterwards if it matches the prefix pattern.
                context.Logger.LogInformation("Loading Objective Group/User Browse Form");

                var window_manager = context.GetService<IWindowManager>();

                using (GroupUserBrowse_Form form = new GroupUserBrowse_Form(context.Logger, window_manager, client))
                {
                    var (dialog_result, selection) = form.ShowDialog(settings, context.OwnerWindowHandle);

                    if (dialog_result == DialogResult.OK)
                    {
                        // Same shaping as the other browse dialogs, driven by the caller's
                        // value_type.
                        string back_to_value = BuildObjectIdString(context.Logger, value_type, selection.Name, selection.Id);

                        return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.OK, back_to_value);
                    }

                    return (DialogResultConvert(dialog_result), null);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.Failed, null);
            }
        }

        /// <summary>
        /// Unlike the other browse dialogs, this one takes no value_type. The result is always the
        /// name-path/id-path form built by BuildKeywordIdString.
        /// </summary>
        internal static (PriraTor.Connectors.Sdk.Client.ActionResult, string?) ShowObjectiveKeywordBrowseForm(PriraTor.Connectors.Sdk.Client.IContext context, PriraTor.ObjectiveEcmApi.EcmHttpClient client, KeywordBrowseFormSettings settings)
        {
            try
            {
                context.Logger.LogInformation("Loading Objective Keyword Browse Form");

                var window_manager = context.GetService<IWindowManager>();

                using (KeywordBrowse_Form form = new KeywordBrowse_Form(context.Logger, window_manager, client))
                {
                    var (dialog_result, selection) = form.ShowDialog(settings, context.OwnerWindowHandle);

                    if (dialog_result == DialogResult.OK)
                    {
                        // Uses the selection's full name and id paths rather than a single name
                        // and id, so the value describes the keyword's position in its hierarchy.
                        string back_to_value = BuildKeywordIdString(context.Logger, selection.NamePath, selection.IdPath);

                        return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.OK, back_to_value);
                    }

                    return (DialogResultConvert(dialog_result), null);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.Failed, null);
            }
        }

        /// <summary>
        /// Build Keyword Object ID String
        /// Typically Name = VendorName, ID = 9122
        /// </summary>

        private static string BuildKeywordIdString(ILogger logger, string keyword_name_path, string keyword_id_path)
        {
            try
            {
                // Always the two-part form, for example "VendorName -obj$ID 9122".
                // SplitObjectIdString returns "VendorName" and "9122" for it, provided neither
                // path contains the delimiter text.
                return $"{keyword_name_path} {OBJECT_NAME_ID_DELIMITER} {keyword_id_path}";
            }
            catch (Exception ex)
            {
                // Mirrors BuildObjectIdString: failures are logged and become an empty string.
                logger.LogWarning(ex, ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Returns several workflow selections as one serialised string instead of a name/id value,
        /// so SplitObjectIdString does not apply to its result.
        /// </summary>
        internal static (PriraTor.Connectors.Sdk.Client.ActionResult, string?) ShowObjectiveWorkflowSlipForm(PriraTor.Connectors.Sdk.Client.IContext context, PriraTor.ObjectiveEcmApi.EcmHttpClient client, WorkflowBrowseFormSettings form_settings)
        {
            try
            {
                context.Logger.LogInformation("Loading Objective Workflow Slip Form");

                var window_manager = context.GetService<IWindowManager>();

                using (WorkflowBrowse_Form form = new WorkflowBrowse_Form(context.Logger, window_manager, client))
                {
                    // This form uses its own show method, and its result is a set of selections
                    // rather than a single item.
                    var (dialog_result, selections) = form.ShowObjectiveWorkflowBrowseForm(form_settings, context.OwnerWindowHandle);

                    if (dialog_result == DialogResult.OK)
                    {
                        CreateWorkflowSlipOptionsSerialiser serialiser = new CreateWorkflowSlipOptionsSerialiser();

                        // The selections are only serialised after OK; a cancelled or failed
                        // dialog returns null without calling the serialiser.
                        string wf_selections_as_string = serialiser.Serialise(selections);

                        return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.OK, wf_selections_as_string);
                    }

                    return (DialogResultConvert(dialog_result), null);
                }
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return ((PriraTor.Connectors.Sdk.Client.ActionResult)PriraTor.Connectors.Sdk.Client.ActionResult.Failed, null);
            }
        }

        #endregion Object Action Dialogs

        #region Node Utilities

        /// <summary>
        /// For use with Twain File Type icons
        /// Returns the image index of the name specified image from the passed image list
        /// If not found, add it from the Resources.Icons class
        /// Return an int
        /// </summary>
        internal static int GetNodeIconIndex(ILogger logger, ImageList image_list, NodeItemType node_type, string file_extension = "")
        {
            try
            {
                string image_key = "";

                // Have filter, ensure it has a dot, leading char (fixing could break the dict)
                if (!string.IsNullOrEmpty(file_extension))
                {
                    // Leading dots are trimmed before one is added back, so "pdf", ".pdf" and
                    // "..pdf" all share the key ".pdf". With an extension, the key ignores
                    // node_type.
                    image_key = "." + file_extension.TrimStart('.');
                }

                // Use Tree Item Type as the key as there is no file ext.
                if (string.IsNullOrEmpty(image_key))
                {
                    // Without an extension, the node type name becomes the key. An unlisted node
                    // type leaves the key "", and GetNodeIcon then throws for it, so this method
                    // logs and returns -1.
                    switch (node_type)
                    {
                        case NodeItemType.Catalogue:
                            image_key = "Catalogue";
                            break;

                        // Note, should not get thid far
                        case NodeItemType.CatalogueField:
                            image_key = "CatalogueField";
                            break;

                        case NodeItemType.Document:
                            image_key = "Document";
                            break;

                        case NodeItemType.ElectronicObject:
                            image_key = "ElectronicObject";
                            break;

                        case NodeItemType.File:
                            image_key = "File";
                            break;

                        case NodeItemType.Folder:
                            image_key = "Folder";
                            break;

                        case NodeItemType.Group:
                            image_key = "Group";
                            break;

                        case NodeItemType.KeywordLibrary:
                            image_key = "KeywordLibrary";
                            break;

                        case NodeItemType.Keyword:
                            image_key = "Keyword";
                            break;

                        case NodeItemType.Location:
                            image_key = "Location";
                            break;

                        case NodeItemType.Repository:
                            image_key = "Repository";
                            break;

                        case NodeItemType.User:
                            image_key = "User";
                            break;

                        case NodeItemType.Workflow:
                            image_key = "Workflow";
                            break;
                    }
                }

                // Search the list of already added items
                if (!image_list.Images.ContainsKey(image_key))
                {
                    // Get associated icon
                    var node_icon = GetNodeIcon(logger, node_type, file_extension);

                    // add image to ImageList control
                    image_list.Images.Add(image_key, node_icon);
                }

                // Return index of the image
                return image_list.Images.IndexOfKey(image_key);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Returns an icon for the specified tree node item
        /// For documents, the system icon bound to the file extension is used when available
        /// </summary>
        internal static Icon GetNodeIcon(ILogger logger, NodeItemType node_type, string file_extension = "")
        {
            // Stays null unless a system icon is found, which selects the fallback switch below.
            Icon? icon_to_return = null;

            // For Document type only, check for file ext bound icons
            if (node_type == NodeItemType.Document)
            {
                // The system icon lookup runs only for Document nodes with a non-blank extension;
                // all other node types go straight to the built-in icons.
                if (!string.IsNullOrWhiteSpace(file_extension))
                {
                    // Normalised the same way as the ImageList key, so "pdf" and ".pdf" ask the
                    // system for the same icon.
                    file_extension = "." + file_extension.TrimStart('.');

                    // Handle icon retrival
                    icon_to_return = UI.Common.FormUtil.GetSystemIcon(file_extension, false);
                }
            }

            // Return icon if set, if not return node type icon
            if (icon_to_return == null)
            {
                // Reached for every non-document node, and for documents whose extension is blank
                // or has no system icon. The node types match the key switch in GetNodeIconIndex.
                switch (node_type)
                {
                    case NodeItemType.Catalogue:
                        icon_to_return = Icons.CatalogueIcon;
                        break;

                    case NodeItemType.CatalogueField:
                        icon_to_return = Icons.CatalogueFieldIcon;
                        break;

                    case NodeItemType.Document:
                        icon_to_return = Icons.DocumentIcon;
                        break;

                    case NodeItemType.ElectronicObject:
                        icon_to_return = Icons.ElectronicObjectIcon;
                        break;

                    case NodeItemType.File:
                        icon_to_return = Icons.FileIcon;
                        break;

                    case NodeItemType.Folder:
                        icon_to_return = Icons.FolderIcon;
                        break;

                    case NodeItemType.Group:
                        icon_to_return = Icons.GroupIcon;
                        break;

                    case NodeItemType.KeywordLibrary:
                        icon_to_return = Icons.KeywordLibraryIcon;
                        break;

                    case NodeItemType.Keyword:
                        icon_to_return = Icons.KeywordIcon;
                        break;

                    case NodeItemType.Location:
                        icon_to_return = Icons.LocationIcon;
                        break;

                    case NodeItemType.Repository:
                        icon_to_return = Icons.RepositoryIcon;
                        break;

                    case NodeItemType.User:
                        icon_to_return = Icons.UserIcon;
                        break;

                    case NodeItemType.Workflow:
                        icon_to_return = Icons.WorkflowIcon;
                        break;

                    default:
                        // This throw is not caught here; GetNodeIconIndex catches it and returns
                        // -1, but any other caller receives the exception.
                        throw new Exception("Unknown node item type");
                }
            }

            return icon_to_return;
        }

        #endregion Node Utilities

        #region Field Impelemntation

        /// <summary>
        /// Gets a fields value from Objective
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="client"></param>
        /// <returns></returns>

        internal static string GetObjectCatalogueFieldValue(ILogger logger, EcmHttpClient client, string object_id, string catalogue_id, string field_name)
        {
            // Every EcmHttpClient call in this method blocks the calling thread until the request
            // finishes. GetResult rethrows the original exception rather than an
            // AggregateException, and nothing here catches it.
            var task1 = client.GetObjectByIdAsync(object_id).GetAwaiter();
            var o = task1.GetResult();

            List<ResponseCatalogueValue>? fields = null;

            // The runtime type of the fetched object picks the matching fields endpoint. A
            // response type not listed leaves fields null, so the method returns null.
            switch (o)
            {
                case ResponseEDocument doc:
                    fields = client.GetDocumentsFieldsByIdAsync(doc.Id).GetAwaiter().GetResult();
                    break;

                case ResponseDocumentVersion docversion:
                    fields = client.GetDocumentversionsFieldsByIdAsync(docversion.Id).GetAwaiter().GetResult();
                    break;

                case ResponseFilePart filepart:
                    fields = client.GetFilepartsFieldsByIdAsync(filepart.Id).GetAwaiter().GetResult();
                    break;

                case ResponseFile file:
                    fields = client.GetFilesFieldsByIdAsync(file.Id).GetAwaiter().GetResult();
                    break;

                case ResponseFolder folder:
                    fields = client.GetFoldersFieldsByIdAsync(folder.Id).GetAwaiter().GetResult();
                    break;

                case ResponseGroup group:
                    fields = client.GetGroupsFieldsByIdAsync(group.Id).GetAwaiter().GetResult();
                    break;

                case ResponseInternetLink internetlink:
                    fields = client.GetInternetlinksFieldsByIdAsync(internetlink.Id).GetAwaiter().GetResult();
                    break;

                case ResponseKeywordLibrary keywordlibrary:
                    fields = client.GetKeywordlibrariesFieldsByIdAsync(keywordlibrary.Id).GetAwaiter().GetResult();
                    break;

                case ResponseKeyword keyword:
                    fields = client.GetKeywordsFieldsByIdAsync(keyword.Id).GetAwaiter().GetResult();
                    break;

                case ResponseLocation location:
                    fields = client.GetLocationsFieldsByIdAsync(location.Id).GetAwaiter().GetResult();
                    break;

                case ResponsePhysicalContainer phyiscalcontainer:
                    fields = client.GetPhysicalcontainersFieldsByIdAsync(phyiscalcontainer.Id).GetAwaiter().GetResult();
                    break;

                case ResponsePhysicalDocument phyiscaldocument:
                    fields = client.GetPhysicaldocumentsFieldsByIdAsync(phyiscaldocument.Id).GetAwaiter().GetResult();
                    break;

                case ResponsePhysicalObject phyiscalobject:
                    fields = client.GetPhysicalobjectsFieldsByIdAsync(phyiscalobject.Id).GetAwaiter().GetResult();
                    break;

                case ResponseReport report:
                    fields = client.GetReportsFieldsByIdAsync(report.Id).GetAwaiter().GetResult();
                    break;

                case ResponseRepository repository:
                    fields = client.GetRepositoriesFieldsByIdAsync(repository.Id).GetAwaiter().GetResult();
                    break;

                case ResponseUser user:
                    fields = client.GetUsersFieldsByIdAsync(user.Id).GetAwaiter().GetResult();
                    break;

                case ResponseWorkflow workflow:
                    fields = client.GetWorkflowsFieldsByIdAsync(workflow.Id).GetAwaiter().GetResult();
                    break;
            }


            // An object with no field values returns null without fetching any field definitions.
            if (fields != null && fields.Any())
            {
                // Need the field instance
                var field_defs = client.GetFieldsAsync(new GetFieldsOptions() { ApplicableTo = catalogue_id }).GetAwaiter().GetResult();

                // Names are compared case-insensitively with the invariant culture, so "Status"
                // and "STATUS" match; when several match, the first wins.
                var field = field_defs.FirstOrDefault(x => string.Equals(x.Name, field_name, StringComparison.InvariantCultureIgnoreCase));

                if (field != null)
                {
                    // The definition's Id links the definition to the object's value entry; a
                    // defined field the object has no entry for returns null.
                    var add = fields.FirstOrDefault(x => x.Id == field.Id);

                    if (add != null)
                    {
                        // Only the first value of each FieldValues entry is kept. Two entries
                        // whose first values are "A" and "B" give "A\nB". An entry with no values
                        // contributes null, which string.Join writes as an empty line.
                        var values = add.FieldValues.Select(x => x.Values.FirstOrDefault());

                        return string.Join("\n", values);
                    }
                }
            }

            
            // If we're here, nothing was found so send null
            return null;
        }

        /// <summary>
        /// Fetches the object, then sends update_fields to the fields endpoint matching its runtime
        /// type, blocking on each call. Exceptions propagate to the caller, response types not
        /// listed send nothing, and the return value is always null.
        /// </summary>
        internal static string SetObjectCatalogueFieldValue(ILogger logger, EcmHttpClient client, string object_id, List<ObjectiveEcmApi.Models.Requests.RequestCatalogue> update_fields)
        {
            var task1 = client.GetObjectByIdAsync(object_id).GetAwaiter();
            var response = task1.GetResult();

            switch (response)
            {
                case ResponseEDocument doc:
                    // Each Put passes null as its second argument. The update is sent as given,
                    // with no comparison against the current values.
                    client.PutDocumentsFieldsByIdAsync(doc.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseDocumentVersion docversion:
                    client.PutDocumentversionsFieldsByIdAsync(docversion.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseFilePart filepart:
                    client.PutFilepartsFieldsByIdAsync(filepart.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseFile file:
                    client.PutFilesFieldsByIdAsync(file.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseFolder folder:
                    client.PutFoldersFieldsByIdAsync(folder.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseGroup group:
                    client.PutGroupsFieldsByIdAsync(group.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseInternetLink internetlink:
                    client.PutInternetlinksFieldsByIdAsync(internetlink.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseKeywordLibrary keywordlibrary:
                    client.PutKeywordlibrariesFieldsByIdAsync(keywordlibrary.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseKeyword keyword:
                    client.PutKeywordsFieldsByIdAsync(keyword.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseLocation location:
                    client.PutLocationsFieldsByIdAsync(location.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponsePhysicalContainer phyiscalcontainer:
                    client.PutPhysicalcontainersFieldsByIdAsync(phyiscalcontainer.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponsePhysicalDocument phyiscaldocument:
                    client.PutPhysicaldocumentsFieldsByIdAsync(phyiscaldocument.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponsePhysicalObject phyiscalobject:
                    client.PutPhysicalobjectsFieldsByIdAsync(phyiscalobject.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseReport report:
                    client.PutReportsFieldsByIdAsync(report.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseRepository repository:
                    client.PutRepositoriesFieldsByIdAsync(repository.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseUser user:
                    client.PutUsersFieldsByIdAsync(user.Id, null, update_fields).GetAwaiter().GetResult();
                    break;

                case ResponseWorkflow workflow:
                    client.PutWorkflowsFieldsByIdAsync(workflow.Id, null, update_fields).GetAwaiter().GetResult();
                    break;
            }

            return null;
        }



        #endregion Field Impelemntation

        /// <summary>
        /// Format and set the api result to the expected return type
        /// </summary>
        /// <returns></returns>
        internal static string FormatObjectIdsResult(IEnumerable<ResponseRef> selected_items, ReturnValueTypeEnum value_type, ILogger logger)
        {
            // Each selected ref becomes one value shaped by value_type, using its GetName() result
            // and Id. Select is lazy, so the strings are built while string.Join enumerates them.
            var values = selected_items.Select(x =>
            {
                return BuildObjectIdString(logger, value_type, x.GetName(), x.Id);
            });


            // Two refs named "A" and "B" with ids "X1" and "X2", under ObjectIdNameString, give "A
            // -obj$ID X1 || B -obj$ID X2". An empty selection gives "".
            return string.Join(OBJECT_STRING_DELIMITER, values ?? Array.Empty<string>());
        }
    }
}
