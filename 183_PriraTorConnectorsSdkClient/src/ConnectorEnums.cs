namespace PriraTor.Connectors.Sdk.Client
{
    public enum ConnectorBrowseButtons
    {
        CustomBrowseButton = 0,
        FileBrowseButton = 1,
        FolderBrowseButton = 2,
        // The VelviNix Financials connector (096): its search window.
        Select = CustomBrowseButton,
        // The Dropbox connector (211): its own browse window.
        Browse = CustomBrowseButton,
        // The name connectors give settings that show no browse button; only browse editors read the value.
        None = CustomBrowseButton,
        // Names Core (110) uses; new members, or aliases where the name means a button above.
        BrowseFile = FileBrowseButton,
        BrowseFolder = FolderBrowseButton,
        Custom = CustomBrowseButton,
        File = FileBrowseButton,
        // The name the connectors (092 185 192) and Core (110) use for FolderBrowseButton.
        Folder = FolderBrowseButton,
        // The name the archiver (193) uses for FolderBrowseButton.
        Directory = FolderBrowseButton,
        // Names the SFTP connector (175) uses: its own browse (Custom), and files.
        Normal = CustomBrowseButton,
        Files = FileBrowseButton,
        // The name the ODBC connector (218) uses for settings without a browse button.
        NoBrowseButton = CustomBrowseButton,
        // The name the ZenviNix connector (161) gives format settings whose browse button its own handler serves.
        SettingPlaceholder = CustomBrowseButton,
        // The DocuShare Flex connector's (237) browse buttons: each opens its own dialog.
        Both = CustomBrowseButton,
        Button1 = CustomBrowseButton,
        CustomList = CustomBrowseButton,
        Ellipsis = CustomBrowseButton,
        // The Australian Business Register connector (152): format settings whose browse button its own handler serves.
        Text = CustomBrowseButton,
        // The FentaRen Altus ECM connector (145).
        All = CustomBrowseButton,
        // The Paydock connector (128): its gateway setting's browse button, served by its own handler.
        Add = CustomBrowseButton,
        // The TalnoRel connector (142): the connector's own browse button.
        Default = CustomBrowseButton,
        // The OneDrive connector (137).
        LookupAndBrowse = CustomBrowseButton,
        // The Office 365 Outlook connector (107).
        PROVIDED = CustomBrowseButton,
        SelectFolder = CustomBrowseButton,
        // The Authority Altitude connector (202).
        BrowseButtonOnly = CustomBrowseButton,
        // The Ixlevan Authority connector (131): a file to open.
        OpenFile = FileBrowseButton,
        // The Financial Edge NXT connector (174).
        RequiredOnly = CustomBrowseButton,
        // The SharePoint 2016 connector (101) names its own browse button so.
        Browese = CustomBrowseButton,
        // The TRIM .NET connector (209): its own browse buttons and lists.
        ComboList = CustomBrowseButton,
        ForceBrowse = CustomBrowseButton,
        FormsDropDownList = CustomBrowseButton,
        // The NetDocuments connector (102).
        NoButtons = None,
        // The QuabeVex Content Manager connector (221): its query editor's button.
        Plus = CustomBrowseButton,
    }

    public enum ConnectorEditModes
    {
        FreeFormEntry = 0,
        GuidedEntry = 1,
        // The VelviNix Financials connector (096): values may also be typed.
        CanEdit = FreeFormEntry,
        // Names Core (110) uses; new members.
        None = 2,
        Operator = 3,
        Password = 4,
        ReadOnly = 5,
        // Names the connectors (092 185 192 193) and the host (222) use: free entry, or a choice from the list only.
        Default = FreeFormEntry,
        Enabled = FreeFormEntry,
        Editable = FreeFormEntry,
        Combo = FreeFormEntry,
        ReadWrite = FreeFormEntry,
        Locked = GuidedEntry,
        DropDownList = GuidedEntry,
        // The name the document splitter (173) uses for GuidedEntry.
        DisableEdit = GuidedEntry,
        // Names the SFTP (175) and LDAP (200) connectors use.
        ComboBox = FreeFormEntry,
        FixedListEditable = FreeFormEntry,
        NonEditable = GuidedEntry,
        // Names the payment connectors (229, 128) use: read-only entry (set through the browse button), free entry.
        Read = ReadOnly,
        ReadWriteSetup = FreeFormEntry,
        // The name the browse window's settings (241) give their list settings: values may also be typed.
        ReadEdit = FreeFormEntry,
        // The DocuShare Flex connector (237): typed or browsed.
        All = FreeFormEntry,
        // The name the CyviRel connector (129) gives a list whose one value is chosen from it.
        Single = GuidedEntry,
        // Names the Bellerio connector (093) uses: free entry; a value set through the browse button only.
        Normal = FreeFormEntry,
        ForceBrowse = ReadOnly,
        // The Norvetra connector (140): the same, a value set through the browse button only.
        ForceBrowseOnly = ReadOnly,
        // The name the IxmeVex connector (206) gives its list settings, whose value is chosen from the list.
        ComboBoxList = GuidedEntry,
        // The Azure Blob Storage connector (114): a list whose values are the system's own, chosen from it.
        System = GuidedEntry,
        // The IMAP connector (133): values may be typed.
        Editing = FreeFormEntry,
        // The Box connector (091): its OAuth registration, chosen from the list.
        Administration = GuidedEntry,
        // The Dropbox connector (211): its OAuth registration and authorisation type, chosen from the list; folders that may also be typed.
        NewConnection = GuidedEntry,
        AllowKeyboardInput = FreeFormEntry,
        // Names the TalnoRel connector (142) uses: a fixed list, a value the user types.
        Fixed = GuidedEntry,
        UserEditable = FreeFormEntry,
        // The Leap connector (146): a list whose value may also be typed (SemiEditable), a list to pick from (Insert).
        SemiEditable = FreeFormEntry,
        Insert = GuidedEntry,
        // The Ixlevan Authority Purchases connector (247).
        SelectOnly = GuidedEntry,
        AllowUndefined = FreeFormEntry,
        // The OneDrive connector (137).
        Edit = FreeFormEntry,
        AllowUserEdit = FreeFormEntry,
        ForceValueFromList = GuidedEntry,
        // The MYOB AccountRight connector (115).
        Preset = GuidedEntry,
        allow_edit = FreeFormEntry,
        Upload = GuidedEntry,
        MultipleSelect = GuidedEntry,
        // The Office 365 Outlook connector (107).
        ALLOW_CUSTOM_VALUE = FreeFormEntry,
        Required = GuidedEntry,
        // The Authority Altitude connector (202): typing allowed in the list, or the value set by its browse only.
        AllowTypeaheadEdit = FreeFormEntry,
        BrowseOnlyOnMenu = ReadOnly,
        // The Ixlevan Authority connector (131): a list the user may add to (AddAndEdit), a list to pick from (DropDown).
        AddAndEdit = FreeFormEntry,
        DropDown = GuidedEntry,
        // The Financial Edge NXT connector (174): a list the user picks from.
        RequiredAndVisible = GuidedEntry,
        // Names the SharePoint 2016 connector (101) uses: editable (Add, with Edit), chosen from the list (Preferred; Create: the
        // authentication lists, chosen when the connection is made).
        Add = FreeFormEntry,
        Preferred = GuidedEntry,
        Create = GuidedEntry,
        // The TRIM .NET connector (209): a choice from the list only, or free entry.
        Dropdown = GuidedEntry,
        ListOnly = GuidedEntry,
        ReadonlyList = GuidedEntry,
        SelectionOnly = GuidedEntry,
        EnabledAlways = FreeFormEntry,
        // The Laserfiche connector (106): list settings picked from their values only.
        NotNew = GuidedEntry,
        Disabled = GuidedEntry,
        Developer = GuidedEntry,
        // The VelviNix ECM connector (184): values may also be typed.
        ReadAndWrite = FreeFormEntry,
        // The Objective WebTalk Plus connector (156): a list setting chosen from its fixed values.
        Global = GuidedEntry,
        // The AlraVia Content Server web services connector (189): a value chosen from the list.
        List = GuidedEntry,
    }

    /// <summary>
    /// Zero is UndefinedSettingEditor, so a setting left at its default has no editor chosen.
    /// </summary>
    public enum ConnectorSettingEditors
    {
        UndefinedSettingEditor = 0,
        TextBoxSettingEditor = 1,
        PasswordSettingEditor = 2,
        ComboBoxSettingEditor = 3,
        TextWithBrowseButtonSettingEditor = 4,
        CheckBoxSettingEditor = 5,
        // Names Core (110) uses; new members, or aliases where the name means an editor above.
        Browse = TextWithBrowseButtonSettingEditor,
        CheckBox = CheckBoxSettingEditor,
        CheckBoxEditor = CheckBoxSettingEditor,
        ComboBox = ComboBoxSettingEditor,
        ComboBoxEditor = ComboBoxSettingEditor,
        DropdownList = 11,
        MultiLineString = 12,
        Password = PasswordSettingEditor,
        PasswordEditor = PasswordSettingEditor,
        String = 15,
        Text = 16,
        TextBox = TextBoxSettingEditor,
        TextBoxEditor = TextBoxSettingEditor,
        TextWithBrowseButtonEditor = TextWithBrowseButtonSettingEditor,
        // Names the host (222) uses for the editors above.
        BrowseButtonEditor = TextWithBrowseButtonSettingEditor,
        CheckboxEditor = CheckBoxSettingEditor,
    }

    /// <summary>
    /// Zero means no validation, which is what an unset field gets.
    /// </summary>
    public enum ConnectorTextBoxValidations
    {
        NoValidation = 0,
        IntegerValidation = 1,
        PositiveIntegerValidation = 2,
        DecimalValidation = 3,
        PositiveDecimalValidation = 4,
        // The VelviNix Financials connector (096): digits only (an account number); no check (its filter expressions).
        ContainsDigitsOnly = PositiveIntegerValidation,
        Disabled = NoValidation,
        // The name connectors and the host use for NoValidation.
        None = NoValidation,
        // Names Core (110) uses; new members.
        AnyText = NoValidation,
        Decimal = DecimalValidation,
        DecimalPositive = PositiveDecimalValidation,
        // The Dropbox connector (211).
        AnyValue = NoValidation,
        PositiveIntegerTextBox = PositiveIntegerValidation,
        Integer = IntegerValidation,
        IntegerPositive = PositiveIntegerValidation,
        Numbers = 10,
        Numeric = 11,
        // The name the archiver (193) uses for IntegerValidation.
        Number = IntegerValidation,
        // The name the ODBC connector (218) uses for IntegerValidation.
        NumbersOnly = IntegerValidation,
        // The name the FTP connector (117) uses for IntegerValidation.
        InputNumberOnly = IntegerValidation,
        // Names the ZenviNix connector (161) uses for IntegerValidation.
        IsInteger = IntegerValidation,
        AllowNumbersOnly = IntegerValidation,
        // The name the Bellerio connector (093) uses for a count of zero or more.
        ZeroOrGreater = PositiveIntegerValidation,
        // The DocuShare Flex connector (237).
        PositiveInteger = PositiveIntegerValidation,
        // The Azure Blob Storage connector (114): any text.
        Any = NoValidation,
        // Names the POP3 connector (245) uses.
        NumberOnly = IntegerValidation,
        PositiveWholeNumber = PositiveIntegerValidation,
        // Names the IMAP connector (133) uses: digits only (its port); letters and digits only, a new validation.
        NumericDigitsOnly = PositiveIntegerValidation,
        AlphaNumericNoSplChars = 12,
        // The ZalsaRen Affinity connector (124): a required whole number (the value check is the integer one).
        RequiredInteger = IntegerValidation,
        // The TalnoRel connector (142): no check.
        Default = NoValidation,
        // The Leap connector (146): a whole number.
        Int32 = IntegerValidation,
        // The OneDrive connector (137).
        NonNegativeInteger = PositiveIntegerValidation,
        // The Office 365 Outlook connector (107).
        STRING = NoValidation,
        DigitsOnly = IntegerValidation,
        OnlyAcceptInteger = IntegerValidation,
        // The Authority Altitude connector (202).
        PositiveNonZeroNumbers = PositiveIntegerValidation,
        String = NoValidation,
        // The TRIM .NET connector (209).
        WholeNumber = PositiveIntegerValidation,
        // The iManage Work desktop connector (224).
        NumericOnly = PositiveIntegerValidation,
        // The Objective WebTalk Plus connector (156).
        AllowOnlyIntegers = IntegerValidation,
        NumericInteger = IntegerValidation,
    }
}
