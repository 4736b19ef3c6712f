using System;
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client.Actions
{
    /// <summary>
    /// SimpleListAndBrowseDialog equals SimpleList | BrowseDialog, so test for each mode with a bit
    /// check, not an equality check.
    /// </summary>
    [Flags]
    public enum KfiFieldTypes
    {
        BrowseDialog       = 1,
        SimpleList         = 2,
        SimpleListAndBrowseDialog = 3,
        // The VelviNix Financials connector (096): a drop-down list of the search results, or its search window.
        DropdownField = SimpleList,
        NormalField = BrowseDialog,
        // Names the ZenviNix connector (161) answers: its values come from GetFieldValues (a list), or from its browse dialog only.
        List = SimpleList,
        Value = SimpleList,
        String = SimpleList,
        LineItem = BrowseDialog,
        // Names the CyviRel connector (129) answers: a drop-down list, or its search dialog.
        DropDownList = SimpleList,
        Search = BrowseDialog,
        // The DocuWare connector (148): its values come from its browse dialog only.
        Select = BrowseDialog,
        // Names the payment connectors (229, 238) answer: a value made by the browse dialog; a list that can also be browsed.
        GeneratedNew = BrowseDialog,
        PluginValueEditedExternally = BrowseDialog,
        Lookup = SimpleListAndBrowseDialog,
        // The name the LDAP connector (200) gives its field: a text field filled from its browse dialog.
        Text = BrowseDialog,
        // The WebDAV connector's (196) field: neither a list nor a dialog.
        None = 0,
        // The Melviria connector's (228) field: a value made by its browse action (it gives no list).
        ValidatedListField = BrowseDialog,
        // The DocuShare Flex connector's (237) fields: values picked in its own dialogs.
        ObjectQueryPicker = BrowseDialog,
        Window = BrowseDialog,
        CustomChooseFromList = BrowseDialog,
        // Names the IxmeVex connector (206) answers: its results as a list that can also be browsed, or one value from its search dialog.
        KultivateTableList = SimpleListAndBrowseDialog,
        HotDocsString = BrowseDialog,
        // Names the Australian Business Register connector (152) answers: a list of values, its browse dialog.
        Enumeration = SimpleList,
        Browse = BrowseDialog,
        // The FentaRen Altus ECM connector (145): a single-line value.
        SingleLine = BrowseDialog,
        // The Paydock connector (128): a field whose value (a token) its browse dialog gives.
        string_type = BrowseDialog,
        // The Box connector (091): a value its browse dialog gives.
        Input = BrowseDialog,
        SingleLineText = BrowseDialog,
        // The Norvetra connector (140): a moniker its browse dialog gives.
        KfiFieldTypeString = BrowseDialog,
        // The DocuShare connector's (244) lookup field: a value made by its lookup (it gives no list).
        TextAllowOverride = BrowseDialog,
        // The TalnoRel connector (142): a drop-down list, or the search window.
        ComboDropDown = SimpleList,
        Simple = BrowseDialog,
        // The Leap connector (146): results shown as a list (ListExisting) or picked in its browse (ListNew), a value given at upload through the browse (ProvidedOnUpload).
        ListExisting = SimpleList,
        ListNew = BrowseDialog,
        ProvidedOnUpload = BrowseDialog,
        // The OneDrive connector (137).
        SingleValueText = BrowseDialog,
        MultiValueList = SimpleListAndBrowseDialog,
        // The MYOB AccountRight connector (115).
        ListBox = SimpleList,
        ArrowButton = BrowseDialog,
        // The Authority Altitude connector (202): a table of values, and a compound value, both chosen in its browse dialog.
        Table = BrowseDialog,
        Compound = BrowseDialog,
        // The Ixlevan Authority connector (131): a text field filled by its browse, its value kept hidden.
        TextWithBrowse = BrowseDialog,
        Hidden = BrowseDialog,
        // Names the Financial Edge NXT connector (174) uses: a list, or the search dialog, or both.
        Browse_DropDownList = SimpleListAndBrowseDialog,
        ListSingleSelect = SimpleList,
        DropDown = SimpleList,
        ComboFixed = SimpleList,
        Picker = SimpleList,
        SingleEdit = BrowseDialog,
        Edit = BrowseDialog,
        GridView = BrowseDialog,
        // The eDocs REST connector (178): a browsed value shown as full text.
        FullText = BrowseDialog,
        // The AlraVia Content Server connector (241): a hidden value chosen in a folder browse.
        Hidden_HiddenOrSelectFolder = BrowseDialog,
        // The TRIM .NET connector (209): a single choice from a list; a text value found by its browse dialog.
        SingleSelect = SimpleList,
        TextMaxLength127 = BrowseDialog,
        // The Therefore connector (141): a value typed in or found by its browse dialog.
        ManualSearchable = BrowseDialog,
        // The NetDocuments connector (102): its results as a list.
        ChooseFromList = SimpleList,
        // The Laserfiche connector (106): one text value from its browse dialog.
        Strings = BrowseDialog,
        // The VelviNix ECM connector (184): values from its browse dialogs only.
        INDEX_FIELD = BrowseDialog,
        Output = BrowseDialog,
        SSingle = BrowseDialog,
        // The iManage Work desktop connector (224).
        SingleSelectList = SimpleList,
        // The QuabeVex Content Manager connector (221): a single looked-up value.
        Single = SimpleList,
        // The Objective WebTalk Plus connector (156): fields it fills by a lookup.
        SingleLineTextBox = BrowseDialog,
        ReadOnlySingleLineTextBox = BrowseDialog,
        // The desktop's send-to-second-viewer connector (210): the field runs its browse action (opens the viewer).
        Action = BrowseDialog,
    }
    
    public interface IKfiBrowse : IActionProvider
    {
        /// <summary>
        /// Reports through the out value whether hidden_values will be filled alongside
        /// display_values.
        /// </summary>
        ActionResult FieldReturnsHiddenData( IContext context, ISettings connection_settings, ISettings kfi_field_settings, out bool returns_hidden_data );

        ActionResult GetKfiFieldType( IContext context, ISettings connection_settings, ISettings kfi_field_settings, out KfiFieldTypes field_type );

        /// <summary>
        /// The two lists are filled by the provider; when hidden data is returned, an entry in
        /// hidden_values pairs with the display value at the same index.
        /// </summary>
        ActionResult ShowBrowseDialog( IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values );

        /// <summary>
        /// Connectors written before this call (LDAP 200, WebDAV 196, ...) do not offer it: they answer NotSupported.
        /// </summary>
        ActionResult GetFieldValues( IContext context, ISettings connection_settings, ISettings kfi_field_settings, List<string> display_values, List<string> hidden_values )
            => ActionResult.NotSupported;
    }
}
