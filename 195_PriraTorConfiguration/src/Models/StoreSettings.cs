namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// These values differ from AnnotationBackStyles, where Translucent is 2, so the two enums must
    /// not be cast to one another.
    /// </summary>
    public enum AnnotationFillStyles
    {
        Opaque = 0,
        Translucent = 1,
        Invert = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Horizontal = 3,
        Transparent = 4,
        Vertical = 5,
    }

    public enum AnnotationLineStyles
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Dashed = Dash,
        Dotted = Dot,
        HatchedCoarse = 5,
        HatchedFine = 6,
    }

    public enum AuditDatabaseLocations
    {
        AllUsersDataDirectory = 0,
        CurrentUsersDataDirectory = 1,
        ApplicationDataDirectory = 2,
        CustomDirectory = 3,
        // Names Core (110) uses; new members.
        ConfigFile = 4,
        Custom = CustomDirectory,
        Local = 6,
        Shared = 7,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CurrentUserDataDirectory = CurrentUsersDataDirectory,
        PriraTorCommonDataFolder = AllUsersDataDirectory,
        Roaming = 8,
    }

    public enum AuditDatabaseType
    {
        LocalAuto = 0,

        Access = 1,

        Odbc = 2,
        // Names Core (110) uses; new members.
        ACCESS = Access,
        ODBC = Odbc,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Default = LocalAuto,
        Microsoft = Access,
    }

    public enum AutoBrowseIntegrationWhen
    {
        Never = 0,

        OnlyOnFirstPass = 1,

        Always = 2,
        // Names Core (110) uses; new members.
        DependencyFieldValuesChange = 3,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Off = Never,
        OnFirstPass = OnlyOnFirstPass,
    }

    /// <summary>
    /// Bit flags; StartOnNone (0) means none of the triggers is set. For example, ImportFile | Scan
    /// = 6.
    /// </summary>
    [System.Flags]
    public enum AutoStartProfilingTypes
    {
        StartOnNone = 0,
        StartOnImportFolder = 1,
        StartOnImportFile = 2,
        StartOnScan = 4,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ImportFileCompleted = 8,
        ImportFiles = StartOnImportFile,
        ImportFolderCompleted = 16,
        ImportFolders = StartOnImportFolder,
        None = StartOnNone,
        OnImportingFiles = StartOnImportFile,
        OnImportingFolders = StartOnImportFolder,
        OnScanning = StartOnScan,
        ProfilingCompleted = 32,
        Scanning = StartOnScan,
        Unknown = 64,
    }

    public enum AutoSubmitDocumentWhen
    {
        Never = 0,

        Always = 1,

        NotFirstDocument = 2,

        // Names used by callers in other files; an alias only where the name says the same member.
        None = Never,
        OnEachDocument = Always,
        OnSeconaryDocuments = NotFirstDocument,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        LastField = 6,
        WithoutFirstDoc = NotFirstDocument,
    }

    public enum ChecksumValidationTypes
    {
        NoChecksum = 0,
        ModnChecksum = 1,
        LuhnChecksum = 2,
        AbnChecksum = 3,
        IrdChecksum = 4,
        // Names Core (110) uses; new members.
        Luhn = LuhnChecksum,
        Modulo = ModnChecksum,
        Modulus = ModnChecksum,
        None = NoChecksum,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Abn = AbnChecksum,
        Ird = IrdChecksum,
        Mod36 = 5,
    }

    public enum BarcodeAutoPrintAction
    {
        NoAction = 0,
        PrintLabels = 1,
        PrintCoversheets = 2,
        PrintFromQuery = 3,
        PrintToFile = 4,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ImportIntoTemporaryFolder = 5,
        PrintBarcodeAndCoversheet = PrintCoversheets,
        PrintBarcodeOnly = PrintLabels,
        SaveToImageFile = PrintToFile,
    }

    public enum BarcodeImportActions
    {
        NoAction = 0,
        PrintBarcodes = 1,
        SaveBarcodes = 2,
        SaveBarcodeImages = 3,
        PrintCoversheets = 4,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Print = PrintBarcodes,
        PrintCoversheet = PrintCoversheets,
        SaveImage = SaveBarcodeImages,
        SaveSettings = SaveBarcodes,
        Unknown = NoAction,
    }

    public enum BarcodeSearchLocations
    {
        None = 0,
        EntirePage = 1,
        TopThird = 2,
        MiddleThird = 3,
        BottomThird = 4,
        Corners = 5,
        TopLeft = 6,
        BottomLeft = 7,
        TopRight = 8,
        BottomRight = 9,
        // Names Core (110) uses; new members.
        BottomLeftCorner = BottomLeft,
        BottomRightCorner = BottomRight,
        FirstPage = 12,
        FirstQuarter = 13,
        FourthQuarter = 14,
        LastPage = 15,
        SecondQuarter = 16,
        ThirdQuarter = 17,
        TopLeftCorner = TopLeft,
        TopRightCorner = TopRight,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AnyCornerOnPage = Corners,
        AnyWhereOnPage = EntirePage,
        Bottom = BottomThird,
        Middle = MiddleThird,
        Top = TopThird,
    }

    /// <summary>
    /// Single barcode types occupy bits 0 to 31. The members at zero and below are not bits:
    /// TypeUnknown is 0 and the three TypeNone entries are -1, -2 and -3. Because -1 has every bit
    /// set, OR-ing a TypeNone value into a mask yields a value that tests positive for every type,
    /// so compare those values with == and not HasFlag.
    /// </summary>
    [System.Flags]
    public enum BarcodeTypeFlags
    {
        TypeNoneSeparatorPages = 0 - 3,
        TypeNoneFixedPageCount = 0 - 2,
        TypeNone = -1,
        TypeUnknown = 0 - 0,            /* unknown barcode type */
        TypeIndustry2of5 = 1 << 0,      /* Standard & Industrial 2 of 5 (with start & stop bars) */
        TypeInterleaved2of5 = 1 << 1,   /* Interleaved 2 of 5 */
        TypeIATA2of5 = 1 << 2,          /* IATA 2 of 5 */
        TypeDataLogic2of5 = 1 << 3,     /* Data Logic 2 of 5 */
        TypeInvertiert2of5 = 1 << 4,    /* Inverted 2 of 5 */
        TypeBCDMatrix = 1 << 5,         /* BCD Matrix */
        TypeMatrix2of5 = 1 << 6,        /* Matrix 2 of 5 */
        TypeCode32 = 1 << 7,            /* Italian-Pharmacode */
        TypeCode39 = 1 << 8,            /* CODE 39 */
        TypeCodabar = 1 << 9,           /* Codebar */
        TypeCode93 = 1 << 10,           /* CODE 93 */
        TypeCode128 = 1 << 11,          /* CODE 128 */
        TypeEAN13 = 1 << 12,            /* EAN 13 */
        TypeEAN8 = 1 << 13,             /* EAN 8 */
        TypeUPCA = 1 << 14,             /* UPC-A */
        TypeUPCE = 1 << 15,             /* UPC-E (6 digits without 1st 0) */
        TypeAdd5 = 1 << 16,             /* EAN or UPC addon 5 */
        TypeAdd2 = 1 << 17,             /* EAN or UPC addon 2 */
        TypeEAN128 = 1 << 18,           /* EAN 128 (Code 128, FNC 1 */
        TypePatchCode = 1 << 19,        /* Patch code */
        TypePostNet = 1 << 20,          /* USPS POSTNET */
        TypePDF417 = 1 << 21,           /* PDF 417 */
        TypeDataMatrix = 1 << 22,       /* Datamatrix */
        TypeCode39Extended = 1 << 23,   /* Code 39 Extended */
        TypeCode93Extended = 1 << 24,   /* Code 93 Extended */
        TypeQRCode = 1 << 25,           /* QR Code*/
        TypeIntelligentMail = 1 << 26,  /*  Intelligent Mail*/
        TypeRoyalPost4State = 1 << 27,  /*  Royal Post 4 State*/
        TypeAustraliaPost4State = 1 << 28,  /* Australia Post 4 State */
        TypeAztec = 1 << 29,            /*2^29 = 536870912*/ 
        TypeAustraliaPost4StateCustomDigits = 1 << 30,
        /// <summary>
        /// 1 &lt;&lt; 31 overflows into the sign bit of int and equals int.MinValue, so masks
        /// containing this type are negative.
        /// </summary>
        TypeAustraliaPost4StateCustomAlpha = 1 << 31,
        // The names Core (110) uses for the members above; BestEffort asks for every type the engine reads.
        BarcodeTypeAddOn2 = TypeAdd2,
        BarcodeTypeAddOn5 = TypeAdd5,
        BarcodeTypeAustralia4State = TypeAustraliaPost4State,
        BarcodeTypeAustralia4StateCustom = TypeAustraliaPost4StateCustomDigits,
        BarcodeTypeAustralia4StateCustomAlpha = TypeAustraliaPost4StateCustomAlpha,
        BarcodeTypeAztecCode = TypeAztec,
        BarcodeTypeBcdMatrix = TypeBCDMatrix,
        BarcodeTypeCodabar2 = TypeCodabar,
        BarcodeTypeCode128 = TypeCode128,
        BarcodeTypeCode32 = TypeCode32,
        BarcodeTypeCode39 = TypeCode39,
        BarcodeTypeCode93 = TypeCode93,
        BarcodeTypeDataMatrix = TypeDataMatrix,
        BarcodeTypeDatalogic2Of5 = TypeDataLogic2of5,
        BarcodeTypeEan13 = TypeEAN13,
        BarcodeTypeEan8 = TypeEAN8,
        BarcodeTypeExtendedCode39 = TypeCode39Extended,
        BarcodeTypeExtendedCode93 = TypeCode93Extended,
        BarcodeTypeIata2Of5 = TypeIATA2of5,
        BarcodeTypeIndustrial2Of5 = TypeIndustry2of5,
        BarcodeTypeInterleaved2Of5 = TypeInterleaved2of5,
        BarcodeTypeInvert2Of5 = TypeInvertiert2of5,
        BarcodeTypeMatrix2Of5 = TypeMatrix2of5,
        BarcodeTypeNone = TypeNone,
        BarcodeTypeNoneSpecificPageCount = TypeNoneFixedPageCount,
        BarcodeTypeOneCode = TypeIntelligentMail,
        BarcodeTypePatch = TypePatchCode,
        BarcodeTypePdf417 = TypePDF417,
        BarcodeTypePostNet = TypePostNet,
        BarcodeTypeQrCode = TypeQRCode,
        BarcodeTypeRoyalMail4State = TypeRoyalPost4State,
        BarcodeTypeUcc128 = TypeEAN128,
        BarcodeTypeUnknown = TypeUnknown,
        BarcodeTypeUpca = TypeUPCA,
        BarcodeTypeUpce = TypeUPCE,
        Code128 = TypeCode128,
        Code39 = TypeCode39,
        DataMatrix = TypeDataMatrix,
        Interleaved2Of5 = TypeInterleaved2of5,
        None = TypeNone,
        PDF417 = TypePDF417,
        QRCode = TypeQRCode,
        // Sentinels the desktop and Core test for (no barcode search is built for them; added for
        // the build): below the other negative sentinels, so no type bit is taken.
        All = 0 - 4,
        MaxicodeFlag = 0 - 5,
        BarcodeTypeBestEffort = TypeIndustry2of5 | TypeInterleaved2of5 | TypeIATA2of5 | TypeDataLogic2of5 | TypeInvertiert2of5 | TypeBCDMatrix | TypeMatrix2of5 | TypeCode32 | TypeCode39 | TypeCodabar | TypeCode93 | TypeCode128 | TypeEAN13 | TypeEAN8 | TypeUPCA | TypeUPCE | TypeAdd5 | TypeAdd2 | TypeEAN128 | TypePatchCode | TypePostNet | TypePDF417 | TypeDataMatrix | TypeCode39Extended | TypeCode93Extended | TypeQRCode | TypeIntelligentMail | TypeRoyalPost4State | TypeAustraliaPost4State | TypeAztec | TypeAustraliaPost4StateCustomDigits,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AllBarcodesExcept1D = -6,
        AllBarcodesExcept2D = -7,
        AllBarcodesExceptPDF417 = -8,
        Disabled = -9,
        Ean13 = TypeEAN13,
        NonePageBreakFixedCount = TypeNoneFixedPageCount,
        NonePageBreakForSeparatorPages = TypeNoneSeparatorPages,
        NonePageBreakWithoutIndex = TypeNone,
        OneDimensionalBarcode = -10,
        TwoDimensionalBarcode = -11,
        Unknown = TypeUnknown,
    }

    /// <summary>
    /// Bit flags; RouteImportFolderExceptions | RouteScanExceptions = 5.
    /// </summary>
    [System.Flags]
    public enum BarcodeExceptionFlags
    {
        None = 0,
        RouteImportFolderExceptions = 1,
        RouteImportFileExceptions = 2,
        RouteScanExceptions = 4,
        RouteExceptionDocuments = 8,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Barcodes = 16,
        DemarcationSheet = 32,
        Footers = 64,
        ImportFileFolder = 128,
        InputFolder = RouteImportFolderExceptions,
        IntegrationFolder = 256,
        SuppressBarcodesOutput = 512,
    }

    public enum BatchIdentifierSources
    {
        None = 0,
        LocalSource = 1,
        NetworkSource = 2,
        // Names Core (110) uses; new members.
        BatchHeaderProcessing = 3,
        IncrementingFile = 4,
        JobPrefixPlusIncrement = 5,
        Local = LocalSource,
        ServerDocumentIDCounter = 7,
        ServerProvided = 8,
        UserInput = 9,
        // Members Core uses (added for the build).
        Global,
        Server,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CounterService = 12,
        Job = 13,
        LocalResource = LocalSource,
    }

    public enum BinariseOption
    {
        NoBinarise = 0,
        BinariseAuto = 1,
        BinariseForceBitonal = 2,
        BinariseForceGrayscale = 3,

        // Names the image enhancement code uses for the same options.
        Auto = BinariseAuto,
        Bitonal = BinariseForceBitonal,
        Grayscale = BinariseForceGrayscale,
        // Names Core (110) uses; new members.
        BinariseAdvanced = 4,
        BinariseNoChange = NoBinarise,
        Greyscale = BinariseForceGrayscale,
        InvertedColour = 7,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AutoDetect = BinariseAuto,
        ColourOrBitonal = 8,
        ColourOrGrayscale = 9,
        ForceBitonal = BinariseForceBitonal,
        ForceBw = BinariseForceBitonal,
        ForceGrayscale = BinariseForceGrayscale,
        ForceGreyscale = BinariseForceGrayscale,
        GrayscaleOrBitonal = 10,
        None = NoBinarise,
        Prompt = 11,
        Smart = 12,
        UseAll = 13,
        UseFile = 14,
        UsePages = 15,
        UseSurrounding = 16,
    }

    public enum BusinessNumberValidationTypes
    {
        AustralianBusinessNumber = 0,

        NewZealandGSTNumber = 1,

        CanadianBusinessNumber = 2,

        AustralianTaxFileNumber = 3,

        // Names used by callers in other files; an alias only where the name says the same member.
        Australian = 4,
        Canadian = CanadianBusinessNumber,
        NewZealand = NewZealandGSTNumber,
        TaxFileNumber = AustralianTaxFileNumber,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Abn = AustralianBusinessNumber,
        Bn = CanadianBusinessNumber,
        Gst = NewZealandGSTNumber,
        Tfn = AustralianTaxFileNumber,
    }

    public enum CaseChanges
    {
        NoCaseChange = 0,
        UpperCase = 1,
        LowerCase = 2,
        TitleCase = 3,
        SentenceCase = 4,
        ToggleCase = 5,

        // Names used by callers in other files; an alias only where the name says the same member.
        Lower = LowerCase,
        Sentence = SentenceCase,
        Title = TitleCase,
        Upper = UpperCase,
        // Names Core (110) uses; new members.
        FirstLetterOfFirstWordCapitalised = SentenceCase,
        FirstLetterOfWordsCapitalised = TitleCase,
        NoChange = NoCaseChange,
        NotSet = 9,
        UpperLowerSwap = ToggleCase,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Invert = ToggleCase,
        InvertProper = 10,
        None = NoCaseChange,
        Proper = TitleCase,
        PropperCase = TitleCase,
        ToTitleCase = TitleCase,
    }

    public enum CellFormatTypes
    {
        AnyFormat = 0,
        CustomFormat = 1,
        IntegerFormat = 2,
        DecimalFormat = 3,
        CurrencyFormat = 4,
        DateFormat = 5,
        // Names Core (110) uses; new members.
        Any = AnyFormat,
        Currency = CurrencyFormat,
        Custom = CustomFormat,
        Date = DateFormat,
        Decimal = DecimalFormat,
        General = 11,
        Integer = IntegerFormat,
        String = 13,
        Text = 14,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        None = AnyFormat,
        Number = IntegerFormat,
        Numeric = DecimalFormat,
        RegEx = CustomFormat,
        Regex = CustomFormat,
        RegexValidation = CustomFormat,
    }

    public enum CellValueSources
    {
        NoAlternateSource = 0,

        TextValue = 1,

        QueryResult = 2,

        LookupValue = 3,

        SearchResult = 4,

        KfiPluginSearch = 5,

        AlternatePluginSearch = 6,
        // Names Core (110) uses; new members.
        Browse = 7,
        BrowseWithList = 8,
        CellValue = 9,
        DefaultEdrms = 10,
        None = 11,
        SpecificEdrms = 12,
        SqlQuery = 13,
        SqlQueryManual = 14,
        SqlQueryWithList = 15,
        Static = 16,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AlternateEdrmsLookup = 17,
        ColumnLookup = 18,
        Connector = 19,
        ConnectorAsList = 20,
        DbSearch = SearchResult,
        EDRMS = 21,
        FieldOrLookup = 22,
        Integration = 23,
        IntegrationBrowse = 24,
        IntegrationQuery = 25,
        KfiConnector = 26,
        KfiField = 27,
        KfiSearch = 28,
        ListLookup = 29,
        LocationOffsetLookup = 30,
        Lookup = LookupValue,
        LookupOrField = 31,
        PluginSearch = KfiPluginSearch,
        SearchForm = 32,
        SqlConnectorSearch = 33,
        StaticValue = TextValue,
        Template = 34,
    }

    public enum ChooseSubfolderDialogTabs
    {
        TreeViewTab = 0,
        ListViewTab = 1,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        FlatView = ListViewTab,
        TreeView = TreeViewTab,
    }

    public enum ColourConversions
    {
        None = 0,
        ToBitonal = 1,
        ToGrayscale = 2,
        ToBitonalAdvanced = 3,
        // Names Core (110) uses; new members.
        Advanced = 4,
        Binarise = ToBitonal,
        Greyscale = ToGrayscale,
        GreyscaleFilter = 7,
        HighQualityBinarise = ToBitonalAdvanced,
        InvertedColourFilter = 9,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Bitonal = ToBitonal,
        BitonalAdvanced = ToBitonalAdvanced,
        BitonalDynamic = 10,
        GrayScale = ToGrayscale,
        NoReduction = None,
    }

    public enum ColourDropoutTypes
    {
        ColourDropoutInclusive = 0,
        ColourDropoutExclusive = 1,
        // Names Core (110) uses; new members.
        Background = 2,
        Exclusive = ColourDropoutExclusive,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ExclusiveRange = ColourDropoutExclusive,
        Range = ColourDropoutInclusive,
        RemoveExcludingSpecifiedColourRange = ColourDropoutExclusive,
        RemoveSpecifiedColourRange = ColourDropoutInclusive,
    }

    public enum ColumnValidationTypes
    {
        NoValidation = 0,
        ValueValidation = 1,
        QueryValidation = 2,
        // Names Core (110) uses; new members.
        ColumnQuery = 3,
        Database = 4,
        None = NoValidation,
        Pattern = 6,
        RegEx = 7,
        Single = 8,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Lookup = 9,
        NotSet = NoValidation,
        PredefinedString = 10,
        Query = QueryValidation,
        QueryResult = 11,
        Static = 12,
        StaticText = 13,
        StaticValue = ValueValidation,
        UseRegularExpression = 14,
    }

    public enum CombineFileActions
    {
        AsSingleDocument = 0,
        AsSeparateDocuments = 1,
        WithSeparatorPages = 2,
        // Names Core (110) uses; new members, but for the render profile's attachment separation (Core's email and zip
        // handlers), which are the stored states the render profile form saves.
        CombineFiles = 3,
        CreateSeparatePages = 4,
        DoNotCombine = 5,
        Document = AsSeparateDocuments,
        DocumentSeparator = AsSeparateDocuments,
        File = WithSeparatorPages,
        PageSeparator = WithSeparatorPages,
        PromptIfPageCountNotEqual = 10,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Combine = 11,
        CombineAsMultipleImports = 12,
        CombineAsSeparatorPages = 13,
        CombineAsSingleImport = AsSingleDocument,
        CopyToNewLocation = 14,
        Ignore = 15,
        MergeFilesAndAddSeparatorPages = WithSeparatorPages,
        MergeFilesAsSeparateDocuments = AsSeparateDocuments,
        None = AsSingleDocument,
    }

    public enum CombineFileOrders
    {
        CombineInSelectedOrder = 0,
        CombineInNameOrder = 1,
        CombineInDateOrder = 2,
        // Names Core (110) uses; new members.
        Name = CombineInNameOrder,
        Time = CombineInDateOrder,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AfterAllLoaded = 3,
        Date = CombineInDateOrder,
        Selected = CombineInSelectedOrder,
    }

    public enum ConnectionTypes
    {
        None = 0,
        Connector = 1,
        Plugin = 2,
        Alias = 3,
        // Names Core (110) uses; an alias where the name means a member above.
        ConnectorAlias = Alias,
        Integration = 4,
        COMPOUND = 5,
        Export = 6,
        Disabled = 7,
        AliasOfPriraTorWeb = 8,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        NotSet = None,
        Redirect = 9,
    }

    public enum CursorLocations
    {
        TextEnd = 0,
        TextStart = 1,
        SelectText = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        All = 3,
        End = TextEnd,
        SelectAll = SelectText,
        Start = TextStart,
    }

    public enum DbCaseTypes
    {
        DbDefault = 0,
        DbAllUpper = 1,
        DbAllLower = 2,
        DbUserUpper = 3,
        DbUserLower = 4,

        // Names used by callers in other files; an alias only where the name says the same member.
        ALLUPPER = 5,
        NOCHANGE = 6,
        UPPER = 7,
        alllower = 8,
        lower = 9,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AllLower = DbAllLower,
        AllUpper = DbAllUpper,
        Default = DbDefault,
        Lowercase = 10,
        Lowercase_accept_empty = 11,
        Uppercase = 12,
        Uppercase_accept_empty = 13,
        UserLower = DbUserLower,
        UserUpper = DbUserUpper,
    }

    public enum DbColumnStates
    {
        DefaultState = 0,
        RetainState = 1,
        LockedState = 2,

        // Names used by callers in other files; an alias only where the name says the same member.
        Retain = RetainState,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Input = 3,
        Locked = LockedState,
        OutputOnly = 4,
        SearchAndOutput = 5,
    }

    /// <summary>
    /// The numbers are explicit and not contiguous. 0x1, 0xf and the ranges between the higher
    /// groups are unused, and DbArray is the single bit 0x2000. Conversions must go by value, not
    /// by position.
    /// </summary>
    public enum DbDataTypes
    {
        DbEmpty = 0,
        DbSmallInt = 0x2,
        DbInteger = 0x3,
        DbSingle = 0x4,
        DbDouble = 0x5,
        DbCurrency = 0x6,
        DbDate = 0x7,
        DbBSTR = 0x8,
        DbIDispatch = 0x9,
        DbError = 0xa,
        DbBoolean = 0xb,
        DbVariant = 0xc,
        DbIUnknown = 0xd,
        DbDecimal = 0xe,
        DbTinyInt = 0x10,
        DbUnsignedTinyInt = 0x11,
        DbUnsignedSmallInt = 0x12,
        DbUnsignedInt = 0x13,
        DbBigInt = 0x14,
        DbUnsignedBigInt = 0x15,
        DbFileTime = 0x40,
        DbGUID = 0x48,
        DbBinary = 0x80,
        DbChar = 0x81,
        DbWChar = 0x82,
        DbNumeric = 0x83,
        DbUserDefined = 0x84,
        DbDBDate = 0x85,
        DbDBTime = 0x86,
        DbDBTimeStamp = 0x87,
        DbChapter = 0x88,
        DbPropVariant = 0x8a,
        DbVarNumeric = 0x8b,
        DbVarChar = 0xc8,
        DbLongVarChar = 0xc9,
        DbVarWChar = 0xca,
        DbLongVarWChar = 0xcb,
        DbVarBinary = 0xcc,
        DbLongVarBinary = 0xcd,
        DbArray = 0x2000,

        // Names used by callers in other files; an alias only where the name says the same member.
        Byte = 12288,
        Char = 12289,
        Date = 12290,
        DateTime = 12291,
        Decimal = 12292,
        Double = 12293,
        FixedChar = 12294,
        Float = 12295,
        Integer = 12296,
        Money = 12297,
        NonPointDecimal = 12298,
        Numeric = 12299,
        OdbcChar = 12300,
        OdbcText = 12301,
        PositiveInteger = 12302,
        PositiveShortInt = 12303,
        PositiveUpperLongInt = 12304,
        ShortInt = 12305,
        String = 12306,
        Text = 12307,
        Time = 12308,
        UpperLongInt = 12309,
        VarChar = 12310,
        Variant = 12311,
        // Names Core (110) uses; new members.
        Int = 12312,
        NVarChar = 12313,
        SqlDateTime = 12314,
        UInt = 12315,
    }

    public enum DeskewTypes
    {
        None = 0,
        NormalDeskew = 1,
        FaxDeskew = 2,
        // Names Core (110) uses; new members.
        FAX = FaxDeskew,
        Fax = FaxDeskew,
        Normal = NormalDeskew,
        Smart = NormalDeskew,
    }

    /// <summary>
    /// Bit flags; DisablePrinting | DisableSaving = 5.
    /// </summary>
    [System.Flags]
    public enum DisableFeatures_Enum
    {
        NoneDisabled = 0,

        DisablePrinting = 1,

        DisableDeleting = 2,

        DisableSaving = 4,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Delete = DisableDeleting,
        Print = DisablePrinting,
        Save = DisableSaving,
        DisableDelete = DisableDeleting,
        DisablePrint = DisablePrinting,
        DisableSave = DisableSaving,
    }

    public enum DiscardPagesType
    {
        None = 0,
        FirstPages = 1,
        LastPages = 2,
        FirstPagesOfFirstDocument = 3,
        LastPagesOfFirstDocument = 4,

        // Names used by callers in other files; an alias only where the name says the same member.
        DoNot = None,
        FirstFromFirstDocumentAndPageStartBits = 6,
        FirstFromFirstDocumentAndPageStartBitsAfterBarcode = 7,
        // Names Core (110) uses; new members.
        DetectEveryXPagesAndDiscard = 8,
        DetectedAndDiscard = 9,
        DetectedStart = 10,
        EndOfFile = 11,
        EveryFirstXPages = 12,
        Limit = 13,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        DiscardLast = 14,
        EndOfDocument = LastPages,
        EndOfFirstDocument = LastPagesOfFirstDocument,
        EndOfFirstOnly = 15,
        FromEnd = 16,
        StartOfDocument = FirstPages,
        StartOfFirstDocument = FirstPagesOfFirstDocument,
        StartOfFirstOnly = 17,
    }

    public enum DiscoveryActionTypes
    {
        AlwaysRunProfile = 0,
        ProcessProfileWhen = 1,
        SkipProfileWhen = 2,

        // Names used by callers in other files; an alias only where the name says the same member.
        None = 3,
        ProcessIfDocumentNotDiscovered = 4,
        SkipIfDocumentNotDiscovered = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Populate = 6,
        Process = ProcessIfDocumentNotDiscovered,
        Skip = SkipIfDocumentNotDiscovered,
        Store = 7,
    }

    public enum DiscoveryAreas
    {
        FixedZone = 0,
        FixedRelativeToCorner = 1,
        ExpandToWholePage = 2,
        ExpandToTopThirdofPage = 3,
        ExpandToMiddleThirdofPage = 4,
        ExpandToBottomThirdofPage = 5,
        ExpandToTopHalfofPage = 6,
        ExpandToMiddleHalfofPage = 7,
        ExpandToBottomHalfofPage = 8,
        ExpandToTopLeftQuarterofPage = 9,
        ExpandToTopRightQuarterofPage = 10,
        ExpandToBottomLeftQuarterofPage = 11,
        ExpandToBottomRightQuarterofPage = 12,
        ExpandToCustom = 13,
        // Names Core (110) uses; new members.
        Bottom_Half = ExpandToBottomHalfofPage,
        Bottom_Left_Quad = ExpandToBottomLeftQuarterofPage,
        Bottom_Right_Quad = ExpandToBottomRightQuarterofPage,
        Bottom_Third = ExpandToBottomThirdofPage,
        Custom_Area = ExpandToCustom,
        EntirePage = ExpandToWholePage,
        Full = ExpandToWholePage,
        Grid_FixedArea = FixedZone,
        Grid_FromTopLeft = FixedRelativeToCorner,
        Middle_Half = ExpandToMiddleHalfofPage,
        Middle_Third = ExpandToMiddleThirdofPage,
        Top_Half = ExpandToTopHalfofPage,
        Top_Left_Quad = ExpandToTopLeftQuarterofPage,
        Top_Right_Quad = ExpandToTopRightQuarterofPage,
        Top_Third = ExpandToTopThirdofPage,
        WholePage = ExpandToWholePage,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        All = 14,
        Custom = ExpandToCustom,
        CustomSearchZone = 15,
        EveryPage = 16,
        ExpandBottom33 = ExpandToBottomThirdofPage,
        ExpandBottom50 = ExpandToBottomHalfofPage,
        ExpandBottomLeft25 = ExpandToBottomLeftQuarterofPage,
        ExpandBottomRight25 = ExpandToBottomRightQuarterofPage,
        ExpandFull = ExpandToWholePage,
        ExpandMiddle33 = ExpandToMiddleThirdofPage,
        ExpandMiddle50 = ExpandToMiddleHalfofPage,
        ExpandTop33 = ExpandToTopThirdofPage,
        ExpandTop50 = ExpandToTopHalfofPage,
        ExpandTopLeft25 = ExpandToTopLeftQuarterofPage,
        ExpandTopRight25 = ExpandToTopRightQuarterofPage,
        Fixed = FixedZone,
        FixedRelative = FixedRelativeToCorner,
        HeaderFooter = 17,
        PageHeader = 18,
        ProcessPage = 19,
    }

    public enum DiscoveryComparisonsTypes
    {
        ValueIsBlank = 0,

        ValueIsNotBlank = 1,

        ValueEquals = 2,

        ValueDoesNotEqual = 3,

        ValueStartsWith = 4,

        ValueEndsWith = 5,

        ValueContains = 6,

        ValueContainsAny = 7,

        ValueInArray = 8,

        ValueContainsRegex = 9,

        // Names used by callers in other files (236's evaluator): the same states.
        BeginsWith = ValueStartsWith,
        Contains = ValueContains,
        ContainsAny = ValueContainsAny,
        EndsWith = ValueEndsWith,
        EqualsAny = ValueInArray,
        IsEqual = ValueEquals,
        IsNotEqual = ValueDoesNotEqual,
        IsNotNull = ValueIsNotBlank,
        IsNull = ValueIsBlank,
        REGEX = ValueContainsRegex,
    }

    public enum DiscoveryMatchReturnMode
    {
        First = 0,
        All = 1,
        Distinct = 2,
        // Names Core (110) uses; new members.
        Best = 3,
        DistinctMatches = Distinct,
        FirstMatchOnly = First,
        MultipleDelimited = 6,
        MultipleWithIds = 7,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ReturnAllMatches = All,
        ReturnDistinctMatches = Distinct,
        ReturnFirstMatchOnly = First,
        TextAndZone = 8,
        Zone = 9,
    }

    public enum DiscoveryResultFilters
    {
        None = 0,

        OldestDateOnly = 1,

        NewestDateOnly = 2,

        SmallestCurrencyOnly = 3,

        LargestCurrencyOnly = 4,
        // Names Core (110) uses; new members.
        Disabled = None,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CurrencyHighest = LargestCurrencyOnly,
        CurrencyLowest = SmallestCurrencyOnly,
        DateHighest = NewestDateOnly,
        DateLowest = OldestDateOnly,
    }

    public enum DiscoverySearchTypes
    {
        NoSearchType = 0,

        SimpleStringSearchType = 1,

        AdvancedStringSearchType = 2,

        SearchTermSearchType = 3,

        InvoiceItemSearchType = 4,

        PositionSearchType = 5,

        // Names used by callers in other files; an alias only where the name says the same member.
        ByPosition = 6,
        DiscoveryByODBCSearch = 7,
        InvoiceItem = InvoiceItemSearchType,
        RegexSearchTerms = 8,
        SimpleSearchTerms = 9,
        // Names Core (110) uses; new members.
        InvoiceTotal = 10,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ContentAdvanced = AdvancedStringSearchType,
        ContentSimple = SimpleStringSearchType,
        InvoiceItems = InvoiceItemSearchType,
        None = NoSearchType,
        SearchTerms = SearchTermSearchType,
        WordPosition = PositionSearchType,
    }

    /// <summary>
    /// Bit flags, so several detection methods can be combined; SeparatorPages | BarcodeDetection =
    /// 5.
    /// </summary>
    [System.Flags]
    public enum DocumentDetectionMethods
    {
        None = 0,
        SeparatorPages = 1,
        FixedPageCount = 2,
        BarcodeDetection = 4,
        FormsRecognition = 8,
        MatchInputDocuments = 16,
        // Names Core (110) uses; new members.
        AddFixedSeparatorPage = 32,
        AddSeparatorPage = 64,
        Barcode = BarcodeDetection,
        BarcodeAllPdf417 = 256,
        BarcodeExtendedUpc = 512,
        BarcodeRecognition = BarcodeDetection,
        BlankPage = 2048,
        Dbcp = 4096,
        Other = 8192,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        BarcodeSeparator = 16384,
        Barcodes = BarcodeDetection,
        BatchCode128 = 32768,
        Recognise = FormsRecognition,
        Separator = SeparatorPages,
        SeparatorPageWithBarcode = 65536,
    }

    /// <summary>
    /// The values are powers of two but the enum carries no Flags attribute.
    /// </summary>
    public enum DocumentSources
    {
        UndefinedSource = 0,
        ScannerSource = 1,
        FileSource = 2,
        FolderSource = 4,
        InternallyCreated = 8,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        File = FileSource,
        Filesystem = FileSource,
        ImportFile = FileSource,
        ImportFolder = FolderSource,
        InputQueue = 9,
        None = UndefinedSource,
        Queue = 10,
        Scan = ScannerSource,
        Scanner = ScannerSource,
        Scanning = ScannerSource,
    }

    public enum DoubleFeedDetectionSensitivities
    {
        Low = 0,
        Medium = 1,
        High = 2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        Minimum = Low,
        Maximum = High,
    }

    public enum DoubleFeedDetectionTypes
    {
        None = 0,
        Ultrasonic = 1,
        ByLength = 2,
        Both = 3,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        LengthDetection = ByLength,
        PageLength = ByLength,
        PaperLength = ByLength,
        UltrasonicAndLengthDetection = Both,
        UltrasonicDetection = Ultrasonic,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        All = Both,
        Length = ByLength,
        LengthBased = ByLength,
        Sensitivity = Ultrasonic,
    }

    public enum EmailAuthMethods
    {
        NoAuthentication = 0,

        AutoDetectAuthentication = 1,

        LoginAuthentication = 2,

        PlainAuthentication = 3,

        CramMD5Authentication = 4,

        NtlmAuthentication = 5, // Windows Authentication,
        // Names Core (110) uses; new members.
        Auto = AutoDetectAuthentication,
        CramMD5 = CramMD5Authentication,
        Login = LoginAuthentication,
        NTLM = NtlmAuthentication,
        Plain = PlainAuthentication,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CramMd5 = CramMD5Authentication,
        None = NoAuthentication,
        Ntlm = NtlmAuthentication,
    }

    public enum EmailClientTypes
    {
        SMTPClientType = 0,

        OutlookClientType = 1,

        MAPIClientType = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        MAPI = MAPIClientType,
        OUTLOOK = OutlookClientType,
        Outlook = OutlookClientType,
        SMTP = SMTPClientType,
        SimpleMapi = MAPIClientType,
        Smtp = SMTPClientType,
    }

    public enum EmailSecurityTypes
    {
        NoSecurity = 0,

        ExplicitSSLTLS = 1,

        ImplicitSSLTLS = 2,
        // Names Core (110) uses; new members.
        SSL_TLS_Explicit = ExplicitSSLTLS,
        SSL_TLS_Implicit = ImplicitSSLTLS,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Explicit = ExplicitSSLTLS,
        ExplicitSslTls = ExplicitSSLTLS,
        Implicit = ImplicitSSLTLS,
        ImplicitSslTls = ImplicitSSLTLS,
        None = NoSecurity,
    }

    public enum EnhancePagesRanges
    {
        AllPages = 0,
        FirstPages = 1,
        FollowingPages = 2,
        // Names Core (110) uses; new members.
        None = 3,
        RotateFirstPages = 4,
        RotateRemainingPages = 5,
        // Names the desktop client (210) uses: an alias where the name is the same state.
        All = AllPages,
    }

    /// <summary>
    /// Powers of two without a Flags attribute; ImportFile | Scan would be 5.
    /// </summary>
    public enum EnhancementEnabled_Type
    {
        NoneEnabled = 0,

        ImportFile = 1,

        ImportFolder = 2,

        Scan = 4,
    }

    public enum ExtractPdfTextModes
    {
        ExtractNone = 0,

        ExtractAll = 1,
        // Names Core (110) uses; new members.
        Always = 2,
        ExtractPdfText = 3,
        ExtractText = 4,
        Merge = 5,
        OriginalOnly = 6,
        PdfTextFirst = 7,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Check = 8,
        DisableOCR = 9,
        Disabled = ExtractNone,
        Embedded = 10,
        Enabled = 11,
        ExtractAndSave = 12,
        ExtractPdfTextIfUsable = 13,
        KeepPageAsImage = 14,
        Never = ExtractNone,
        Ocr = 15,
        PdfText = 16,
        UseIfAvailable = 17,
    }

    public enum ExceptionFileNamingAction
    {
        AppendTimestamp = 0,
        AppendVersion = 1,
        OverwriteExisting = 2,
        // Names Core (110) uses; new members.
        OverwriteAppend = 3,
        SequenceNumberAppend = AppendVersion,
        TimestampAppend = AppendTimestamp,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Overwrite = OverwriteExisting,
    }

    public enum ExceptionReasonStates
    {
        ExceptionReasonDisabled = 0,
        ExceptionReasonAllowed = 1,
        ExceptionReasonMandatory = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Forced = ExceptionReasonMandatory,
        None = ExceptionReasonDisabled,
    }

    /// <summary>
    /// 12 is unused, so CadDrawing is 13. Unsupported (-1) is separate from Undefined (0).
    /// </summary>
    public enum PriraTorFileType
    {
        Unsupported = -1,
        Undefined = 0,
        Tiff = 1,
        Jpeg = 2,
        Pdf = 3,
        Bitmap = 4,
        Gif = 5,
        Png = 6,
        Jpeg2000 = 7,
        MicrosoftWord = 8,
        MicrosoftExcel = 9,
        MicrosoftPowerpoint = 10,
        Email = 11,
        CadDrawing = 13,
        ZipArchive = 14,
        // Names Core (110) uses; new members (an alias where the name means a member above).
        PriraTorBmp = Bitmap,
        PriraTorDwf = CadDrawing,
        PriraTorEmail = Email,
        PriraTorExcel = MicrosoftExcel,
        PriraTorGif = Gif,
        PriraTorJ2K = Jpeg2000,
        PriraTorJpeg = Jpeg,
        PriraTorPdf = Pdf,
        PriraTorPng = Png,
        PriraTorPowerPoint = MicrosoftPowerpoint,
        PriraTorTif = Tiff,
        PriraTorWord = MicrosoftWord,
        PriraTorZip = ZipArchive,
        Unknown = Undefined,
    }

    /// <summary>
    /// The numbering differs from PriraTorFileType: Pdf is split into two members, so Bitmap is 5
    /// here but 4 there. Map between the two by name, not by casting.
    /// </summary>
    public enum PriraTorTargetFileTypes
    {
        // The type is not defined - use the input file type
        Undefined = 0,

        // Tiff images
        Tiff = 1,

        // Jpeg images
        Jpeg = 2,

        // Pdf files image only, with no searchable text
        PdfImageOnly = 3,

        // Pdf files with searchable text
        PdfTextSearchable = 4,

        // Bitmap images
        Bitmap = 5,

        // GIF images
        Gif = 6,

        // Png images
        Png = 7,


        // Jpeg2000 images
        Jpeg2000 = 8,
        // Names Core (110) uses; new members.
        BMP = Bitmap,
        Bmp = Bitmap,
        GIF = Gif,
        JP2 = Jpeg2000,
        JPG = Jpeg,
        Jpg = Jpeg,
        PDF = Pdf,
        PDFTS = PdfTextSearchable,
        PNG = Png,
        Pcx = 18,
        Pdf = 19,
        TIF = Tiff,
        Tif = Tiff,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Xps = 20,
    }

    public enum FieldActionTypes
    {
        AlwaysActionType = 0,
        SkipActionType = 1,
        ProcessActionType = 2,
        HideAndSkipActionType = 3,

        // Names used by callers in other files; an alias only where the name says the same member.
        None = 4,
        NotRequiredField = 5,
        RequiredFieldHideField = 6,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Hide = HideAndSkipActionType,
        IgnoreIf = 7,
        Process = ProcessActionType,
        Processing = ProcessActionType,
        Skip = SkipActionType,
    }

    public enum FieldConditions
    {
        NoFieldCondition = 0,

        FieldValueEquals = 1,

        FieldValueNotEquals = 2,
        // Names Core (110) uses for the members above (the stored settings hold 0 to 2).
        DoesNotEqual = FieldValueNotEquals,
        None = NoFieldCondition,
    }

    public enum FieldEnhancements
    {
        ConvertColours = 0,
        Deskew = 1,
        Despeckle = 2,
        DotMatrix = 3,
        DynamicThickenThin = 4,
        Negate = 5,
        RemoveComb = 6,
        RemoveLines = 7,
        Resize = 8,
        Rotate = 9,
        Shear = 10,
        Smooth = 11,
        Thicken = 12,
        Thin = 13,
        AdjustBrightness = 14,
        AdjustColourLevels = 15,
        // Names Core (110) uses; new members.
        Binarise = 16,
        RemoveCombs = RemoveComb,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ConvertColour = ConvertColours,
        RemoveDots = 17,
        SmoothCharacters = Smooth,
        ThickenThin = DynamicThickenThin,
    }

    public enum FieldVariableTypes
    {
        GlobalVariableType = 0,
        BatchVariableType = 1,
        // Names Core (110) uses; new members.
        Batch = BatchVariableType,
        Global = GlobalVariableType,
        User = 4,
    }

    /// <summary>
    /// Bit flags; Regular is 0, and Bold | Underline = 5.
    /// </summary>
    [System.Flags]
    public enum FontStyles
    {
        Regular = 0,
        Bold = 1 << 0,
        Italic = 1 << 1,
        Underline = 1 << 2,
        Strikeout = 1 << 3,
    }

    public enum FtpConnectionTypes
    {
        ActiveConnection = 0,
        PassiveConnection = 1,
    }

    public enum FtpSecurityTypes
    {
        NoSecurity = 0,

        ExplicitSSLTLS = 1,

        ImplicitSSLTLS = 2,
    }

    public enum GridAggregateMethods
    {
        None = 0,
        Group = 1,
        Sum = 2,
        Average = 3,
        Min = 4,
        Max = 5,
        First = 6,
        Last = 7,
        Concatenated = 8,
        // Names Core (110) uses; new members.
        Concatenate = Concatenated,
        GroupBy = Group,
        Maximum = Max,
        Minimum = Min,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Concat = Concatenated,
        NotSet = None,
    }

    public enum GridAutoMergeTemplateMode
    {
        InheritFieldPreference = 0,
        PreventAutoMerge = 1,
        AutoMerge = 2,
        // Names Core (110) uses; new members.
        Enabled = 3,
        Scanagent = 4,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Disabled = PreventAutoMerge,
        No = PreventAutoMerge,
        None = InheritFieldPreference,
    }

    public enum GridDataInclusionModes
    {
        AlwaysInclude = 0,
        ExcludeByDefault = 1,
        IncludeByDefault = 2,
        // Names Core (110) uses; new members.
        Ask = 3,
    }

    public enum GridFileFormats
    {
        CsvFile = 0,
        XmlFile = 1,

        // Names used by callers in other files; an alias only where the name says the same member.
        XML = XmlFile,
        // Names Core (110) uses; new members.
        NewlineDelimited = 2,
        Xml = XmlFile,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CSV = CsvFile,
    }

    public enum GridFilterSources
    {
        NoFilter = 0,
        NameFilter = 1,
        TagFilter = 2,
        // Names Core (110) uses; aliases of the stored members.
        FilterName = NameFilter,
        FilterTag = TagFilter,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Context = 3,
        Manual = 4,
    }

    public enum GridPageFlags
    {
        PageFlags_None = 0,
        PageFlags_Headerless = 1,
        // Names Core (110) uses; aliases of the stored members.
        NoHeader = PageFlags_Headerless,
        None = PageFlags_None,
    }

    /// <summary>
    /// Bit flags; ShowTotals | ShowDifference = 10.
    /// </summary>
    [System.Flags]
    public enum GridSummaryRowFlags
    {
        ShowNone = 0,
        ShowOutputTo = 1,
        ShowTotals = 2,
        ShowChecks = 4,
        ShowDifference = 8,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Differences = ShowDifference,
        None = ShowNone,
        OutputTo = ShowOutputTo,
        ShowDifferences = ShowDifference,
        ShowOutputDocumentName = ShowOutputTo,
        Totals = ShowTotals,
        Verified = ShowChecks,
        Total = ShowTotals,
        CompareTo = ShowChecks,
        Difference = ShowDifference,
        OutputValues = ShowOutputTo,
    }

    /// <summary>
    /// 1 is unused, so None and the first recognition type are not adjacent.
    /// </summary>
    public enum GridTypes
    {
        None = 0,
        Ocr = 2,
        OcrHeadersOnly = 3,
        Manual = 4,
        SQL = 5,
        KfiConnector = 6,
        AlternativeConnector = 7,
        XML = 8,
        // Names Core (110) uses; new members.
        Csv = 9,
        Custom = 10,
        DataOnly = 11,
        Edrms = 12,
        Form = 13,
        Page = 14,
        Sql = SQL,
        Xml = XML,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Coordinates = 15,
        Image = 16,
        Invisible = 17,
        KeyValuePairs = 18,
        ManualData = Manual,
        ManualEntry = 22,
        ManualHere = 23,
        NotSet = None,
        Odbc = SQL,
        OdbcLookup = SQL,
        Pdf = 19,
        Undetermined = 20,
        Visible = 21,
        XmlFile = XML,
    }

    public enum GroupValueValidations
    {
        NoValidation = 0,
        NumericRange = 1,
        // Names Core (110) uses; new members.
        HitFieldAValue = 2,
        None = NoValidation,
    }

    public enum IncludeBodyModes
    {
        IgnoreBody = 0,
        AppendBody = 1,
        PrependBody = 2,
        AppendBodyToEachDocument = 3,
        PrependBodyToEachDocument = 4,
        // Names Core (110) uses; new members.
        Append = AppendBody,
        AppendIfAttachment = 6,
        Default = 7,
        Ignore = IgnoreBody,
        Prepend = PrependBody,
        PrependIfAttachment = 10,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AppendPerDocument = AppendBodyToEachDocument,
        PreprendPerDocument = PrependBodyToEachDocument,
    }

    [System.Flags]
    public enum IgnoreConfidenceModes
    {
        None = 0,
        IgnoreOnServer = 1,
        IgnoreOnDesktop = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        WhenParentIncludesIgnored = 4,
    }

    public enum IcrEngineTypes
    {
        IcrRecognition = 0,
        OcrRecognition = 1,
        IcrOcrRecognition = 2,
        // Names Core (110) uses; new members.
        Both = 3,
        Default = 4,
        Drarivan = 5,
        Inference = 6,
        OS = 7,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Adaptive = 8,
        Auto = 9,
        Basic = 10,
        Icr = IcrRecognition,
        Ocr = OcrRecognition,
        Repair = 11,
    }

    public enum IcrFieldTypes
    {
        IcrDefault = 0,
        IcrCurrencySimple = 1,
        IcrCurrencyPlus = 2,
        IcrDate = 3,
        IcrEmail = 4,
        IcrRegularExpression = 5,
        IcrUsaSocialSecurityNumber = 6,
        IcrUsaTelephoneNumber = 7,
        IcrTime = 8,
        IcrUrl = 9,
        // Names Core (110) uses; new members.
        AccountNumber = 10,
        Alpha = 11,
        AlphaNumeric = 12,
        Barcode = 13,
        Currency = 14,
        Date = IcrDate,
        DocumentType = 16,
        EmailAddress = IcrEmail,
        Numeric = 18,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CurrencyPlus = IcrCurrencyPlus,
        Email = IcrEmail,
        General = IcrDefault,
        Regex = IcrRegularExpression,
        Time = IcrTime,
        Url = IcrUrl,
        UsaPhone = IcrUsaTelephoneNumber,
        UsaSsn = IcrUsaSocialSecurityNumber,
    }

    public enum IndexFileEncoding
    {
        Default = 0,
        Utf8 = 1,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Unset = Default,
    }

    public enum IndexFileTypes
    {
        CsvIndexType = 0,
        XmlIndexType = 1,

        // Names used by callers in other files; an alias only where the name says the same member.
        Csv = CsvIndexType,
        Xml = XmlIndexType,
        // Names Core (110) uses; new members.
        PriraTorXml = 2,
    }

    public enum InvoiceItemTypes
    {
        InvoiceItemType_NetTotal = 0,
        InvoiceItemType_TaxTotal = 1,
        InvoiceItemType_GrossTotal = 2,

        // Names used by callers in other files; an alias only where the name says the same member.
        GrossInvoiceTotal = InvoiceItemType_GrossTotal,
        NetInvoiceTotal = InvoiceItemType_NetTotal,
        TaxInvoiceTotal = InvoiceItemType_TaxTotal,
        // Names Core (110) uses; new members.
        GrossTotal = InvoiceItemType_GrossTotal,
        NetTotal = InvoiceItemType_NetTotal,
        TaxTotal = InvoiceItemType_TaxTotal,
    }

    public enum JobButtonTypes
    {
        None = 0,
        JobMode = 1,
        UploadMode = 2,
        CommandMode = 3,
        BarcodeMode = 4,
        CommitMode = 5,
        AuditMode = 6,
        LookupMode = 7,
        URLMode = 8,
        KeyMode = 9,
        LoadMode = 10,
        LaunchBatchManager = 11,
        RunRoute = 12,
        // Names Core (110) uses; new members.
        AuditReport = 13,
        BARCODE = BarcodeMode,
        EdrmsManageBarcode = 15,
        JOB = JobMode,
        Job = JobMode,
        QueueRoute = 18,
        REPORT = 19,
        ROUTE = 20,
        UPLOAD = UploadMode,
        UploadApproval = 22,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Audit = AuditMode,
        Barcode = BarcodeMode,
        BarcodePrint = BarcodeMode,
        BatchManager = LaunchBatchManager,
        Command = CommandMode,
        CommandLine = CommandMode,
        CommandUrl = URLMode,
        Commit = CommitMode,
        Document = 23,
        HotKeys = KeyMode,
        Hotkey = KeyMode,
        ImportJob = JobMode,
        JobButton = 24,
        JobSettings = 25,
        KeptBatches = 26,
        Keystrokes = KeyMode,
        KfiLookup = LookupMode,
        Load = LoadMode,
        LoadBatch = LoadMode,
        LoadDocuments = LoadMode,
        Lookup = LookupMode,
        Route = RunRoute,
        RoutingBatches = 27,
        URL = URLMode,
        Undefined = None,
        unassigned = None,
        Upload = UploadMode,
        UploadEdrms = 28,
        UploadRoute = 29,
        Url = URLMode,
    }

    public enum JobEvents
    {
        None = 0,
        JobStart = 1,
        BatchStart = 2,
        // Names Core (110) uses; new members.
        Never = 3,
        OnNewBatch = 4,
        OnNewJob = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Batch = BatchStart,
        Job = JobStart,
        JobSwitchedToUserSelectedFolder = 6,
    }

    /// <summary>
    /// Horizontal position uses bits 1 and 2, vertical position uses bits 4 and 8. LeftJustified
    /// and TopJustified are both 0, so the default is top-left and neither can be detected with
    /// HasFlag. CenteredHorizontally | BottomJustified = 9.
    /// </summary>
    [System.Flags]
    public enum JustificationPositions
    {
        LeftJustified = 0,
        CenteredHorizontally = 1,
        RightJustified = 2,
        TopJustified = 0,
        CenteredVertically = 4,
        BottomJustified = 8,
        // Names Core (110) uses; new members.
        Bottom = BottomJustified,
        Center = CenteredHorizontally,
        JustifyBottom = BottomJustified,
        JustifyCentre = CenteredHorizontally,
        JustifyLeft = LeftJustified,
        JustifyLeftTop = 512,
        JustifyMiddle = CenteredVertically,
        JustifyRight = RightJustified,
        JustifyTop = TopJustified,
        Left = LeftJustified,
        Right = RightJustified,
        Top = TopJustified,
        VCenter = CenteredVertically,
    }

    public enum KfiExceptionFiles
    {
        None = 0,
        IndexFile = 1,
        IndexWithZoneExceptions = 2,
        // Names Core (110) uses; new members.
        CsvAndZoneExceptions = 3,
    }

    public enum KfiIndexFileConditionActionTypes
    {
        AlwaysOutput = 0,
        OutputWhen = 1,
        SkipWhen = 2,

        // Names used by callers in other files; an alias only where the name says the same member.
        Always = AlwaysOutput,
    }

    public enum KfiIndexFileConditionComparisonTypes
    {
        Equals = 0,
        NotEquals = 1,
        StartsWith = 2,
        EndsWith = 3,
        Contains = 4,

        // Names used by callers in other files; an alias only where the name says the same member.
        EqualsNot = NotEquals,
    }

    /// <summary>
    /// Powers of two without a Flags attribute; PdfDocumentTitle | PdfDocumentAuthor would be 12.
    /// </summary>
    public enum KfiPdfPropertyTargets
    {
        NoPdfPropertyTarget = 0,
        PdfDocumentKeywords = 1,
        PdfDocumentBookmarks = 2,
        PdfDocumentTitle = 4,
        PdfDocumentAuthor = 8,
        PdfDocumentSubject = 16,
        // Names Core (110) uses; new members.
        Author = PdfDocumentAuthor,
        Bookmark = PdfDocumentBookmarks,
        Keywords = PdfDocumentKeywords,
        None = NoPdfPropertyTarget,
        Subject = PdfDocumentSubject,
        Title = PdfDocumentTitle,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Keyword = PdfDocumentKeywords,
    }

    public enum KfiProcessingModes
    {
        WizardLayoutMode = 0,
        ListLayoutMode = 1,
        // Names Core (110) uses: its normal mode, the one without the summary list, is the wizard layout.
        Normal = WizardLayoutMode,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Frames = 3,
        SideFrame = 4,
        Single = 5,
        // The list layout shows the fields' summary list (the KFI form's summary frame location is for it).
        Summary = ListLayoutMode,
    }

    public enum KioskModes
    {
        NoKiosk = 0,
        DefaultKiosk = 1,
        EmbeddedKiosk = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Disabled = NoKiosk,
        Embedded = EmbeddedKiosk,
        EmbeddedDesktop = 3,
        EmbeddedInFiDeskApplication = 4,
        Kiosk = DefaultKiosk,
        None = NoKiosk,
        Standard = DefaultKiosk,
    }

    public enum VelnetoAutoColourSensitivities
    {
        LowSensitivity = 0,
        MediumSensitivity = 1,
        HighSensitivity = 2,
        CustomSensitivity = 3,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        Custom = CustomSensitivity,
        High = HighSensitivity,
        Low = LowSensitivity,
        Medium = MediumSensitivity,
        VelnetoAutoColourSensitivityCustom = CustomSensitivity,
        VelnetoAutoColourSensitivityHigh = HighSensitivity,
        VelnetoAutoColourSensitivityLow = LowSensitivity,
        VelnetoAutoColourSensitivityNormal = MediumSensitivity,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Auto = 4,
    }

    public enum VelnetoBkgdSmoothingModes
    {
        VelnetoBkgdSmoothingMode_None = 0,
        VelnetoBkgdSmoothingMode_Basic = 1,
        VelnetoBkgdSmoothingMode_Advanced = 2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        Aggressiveness = 3,
        Auto = 4,
        Automatic = 5,
        Manual = 6,
        Off = VelnetoBkgdSmoothingMode_None,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Advanced = VelnetoBkgdSmoothingMode_Advanced,
        Custom = 7,
        None = VelnetoBkgdSmoothingMode_None,
        Normal = VelnetoBkgdSmoothingMode_Basic,
        Smart = 8,
    }

    public enum VelnetoBlankPageModes
    {
        None = 0,
        BasedOnCompressedSize = 1,
        BasedOnContent = 2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        TwainStandard = 3,
        VelnetoUltrasonicAndBlankPageCompression = 4,
        VelnetoBlankPageCompression = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        CompressedSize = BasedOnCompressedSize,
        Content = BasedOnContent,
        ContentBased = BasedOnContent,
        SizeAuto = 6,
        SizeBased = BasedOnCompressedSize,
        SuperAuto = 7,
    }

    public enum VelnetoColourBalanceModes
    {
        None = 0,
        AutomaticBasic = 1,
        Automatic = 2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        VelnetoColourBalanceModeNormal = 3,
        VelnetoColourBalanceModeSimple = 4,
        VelnetoColourBalanceModeAutomatic = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ColourBalance = AutomaticBasic,
        ColourBalanceAdvanced = Automatic,
        NoColourBalance = None,
    }

    public enum VelnetoColourBrightnessModes
    {
        None = 0,
        Manual = 1,
        Automatic = 2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        VelnetoColourBrightnessModeNormal = 3,
        VelnetoColourBrightnessModeDetail = 4,
        VelnetoColourBrightnessModeBackground = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AutoColourBrightness = Automatic,
        ColourAndBrightnessEnhancement = 6,
        Disabled = None,
        ManualColourBrightness = Manual,
        Normal = 7,
    }

    public enum VelnetoDocumentTypes
    {
        None = 0,
        Photo = 1,
        TextWithGraphics = 2,
        TextWithPhoto = 3,
        Text = 4,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        VelnetoDocumentDetect = 5,
        VelnetoDocumentOneSheetFeeder = 6,
        VelnetoDocumentUnmixedADFLandscape = 7,
        VelnetoDocumentUnmixedADFPortrait = 8,
        VelnetoDocumentUnmixedScanner = 9,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Ignore = 10,
        TxGr = TextWithGraphics,
        TxPt = TextWithPhoto,
    }

    public enum VelnetoFeederModes
    {
        None = 0,
        StackingImproved = 1,
        StackingBest = 2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        VelnetoFeederModeContinuousFeed = 3,
        VelnetoFeederModeBlankPageDetect = 4,
        VelnetoFeederModeBlankImageDetect = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        BadForStacking = 6,
        Favour = 7,
        FavourStacking = 8,
        Manual = 9,
        NormalMode = 10,
    }

    public enum VelnetoForegroundBoldnessModes
    {
        None = 0,
        Basic = 1,
        Advanced = 2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        Off = 3,
        Low = 4,
        High = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Custom = 6,
        NoDetail = None,
        Normal = Basic,
    }

    public enum VelnetoIntelligentDocumentProtectionLevels
    {
        None = 0,
        Minimum = 1,
        Normal = 2,
        Maximum = 3,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        Off = None,
        DPOff = 4,
        DPOn = 5,
        High = 6,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Disabled = None,
    }

    public enum VelnetoMultifeedResponseTypes
    {
        Continue = 0,
        EndOfJob = 1,
        EndOfJobLeavePaper = 2,
        EndOfJobGenerateImage = 3,
        EndOfJobLeavePaperAtExit = 4,
        StopFeeder = 5,
        StopFeederLeavePaper = 6,
        StopFeederLeavePaperAtExit = 7,
        InteractiveMultifeedRecovery = 8,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        Ignore = 9,
        Stop = 10,
        StopImage = 11,
        StopSide = 12,
        StopImageSide = 13,
        StopJob = 14,
        StopImageJob = 15,
        StopSideJob = 16,
        StopImageSideJob = 17,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Interactive = InteractiveMultifeedRecovery,
        PauseGeneratePages = 18,
        PauseKeepPaperAtExit = 19,
        PauseKeepPaperInPath = 20,
        StopGenerateImages = 21,
        StopKeepPaperAtExit = 22,
        StopKeepPaperInPath = 23,
    }

    public enum VelnetoOrthogonalRotation
    {
        None = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
        Automatic = 4,
        Automatic90 = 5,
        Automatic180 = 6,
        Automatic270 = 7,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        ROT0 = None,
        ROT90 = Rotate90,
        ROT180 = Rotate180,
        ROT270 = Rotate270,
        AUTO0 = Automatic,
        AUTO90 = Automatic90,
        AUTO180 = Automatic180,
        AUTO270 = Automatic270,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AutomaticDefaultTo180 = Automatic180,
        AutomaticDefaultTo270 = Automatic270,
        AutomaticDefaultTo90 = Automatic90,
        _180 = Rotate180,
        _270 = Rotate270,
        _90 = Rotate90,
    }

    public enum VelnetoPaperJamResponseTypes
    {
        EndOfJob = 0,
        StopFeeder = 1,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        Stop = 2,
        Continue = 3,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        PauseScanning = 4,
        StopScanning = 5,
    }

    public enum VelnetoPaperSources
    {
        Default = 0,
        Automatic100Sheets = 1,
        Automatic250Sheets = 2,
        Automatic500Sheets = 3,
        Automatic750Sheets = 4,
        Automatic300Sheets = 5,
        Elevator100Sheets = 6,
        Elevator250Sheets = 7,
        Elevator300Sheets = 8,
        Elevator500Sheets = 9,
        Elevator750Sheets = 10,
        Auto = 11,
        Adf = 12,
        Flatbed = 13,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        AutoOrMainTray = 14,
        FrontTray = 15,
        IntermediateTray = 16,
        OutFeederTray = 17,
        DocumentSourceTray = 18,
        BlankPageTray = 19,
        FlatbedTray = 20,
        RescanTray = 21,
        RejectTray = 22,
        OutputFinisherTray = 23,
        EitherTray = 24,
        TopAndBottomTrays = 25,
        BackTray = 26,
        ManualFeedTray = 27,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ADF = Adf,
        Automatic = Auto,
        ElevatorAutomatic100 = Automatic100Sheets,
        ElevatorAutomatic250 = Automatic250Sheets,
        ElevatorAutomatic300 = Automatic300Sheets,
        ElevatorAutomatic500 = Automatic500Sheets,
        ElevatorAutomatic750 = Automatic750Sheets,
        ElevatorManual100 = Elevator100Sheets,
        ElevatorManual250 = Elevator250Sheets,
        ElevatorManual300 = Elevator300Sheets,
        ElevatorManual500 = Elevator500Sheets,
        ElevatorManual750 = Elevator750Sheets,
    }

    public enum VelnetoSharpenModes
    {
        None = 0,
        Normal = 1,
        High = 2,
        Exaggerated = 3,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        VelnetoSharpenOff = None,
        VelnetoSharpenLowest = 4,
        VelnetoSharpenMedium = 5,
        VelnetoSharpenHighest = 6,
    }

    public enum VelnetoTransportTimeoutResponseTypes
    {
        EndOfJob = 0,
        StopFeeder = 1,
        StopFeederWaitForPaper = 2,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        VelnetoTransportTimeoutResponseContinueWaiting = 3,
        VelnetoTransportTimeoutResponseCancelScan = 4,
        VelnetoTransportTimeoutResponseDiscardDocument = 5,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        None = 6,
        PauseScanning = StopFeeder,
        PauseScanningWaitForPaper = StopFeederWaitForPaper,
        StopScanning = EndOfJob,
    }

    /// <summary>
    /// Bit flags; LogToScreenAndFile (3) is LogToScreen | LogToFile, not a separate bit.
    /// </summary>
    [System.Flags]
    public enum LogTargets
    {
        LogNone = 0,
        LogToScreen = 1,
        LogToFile = 2,
        LogToScreenAndFile = 3,
        LogApplicationDefaults = 4,
        // Names Core (110) uses; new members.
        Both = LogToScreenAndFile,
        Default = LogApplicationDefaults,
        File = LogToFile,
        None = LogNone,
        Screen = LogToScreen,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        ScreenAndFile = LogToScreenAndFile,
    }

    public enum LookupsBackingDatabase
    {
        Sqlite = 0,
        Access = 1,
        SqliteWithAccessTranslation = 2,
        // Names Core (110) uses; new members.
        Access2007 = Access,
        SqliteAccess2Sqlite = SqliteWithAccessTranslation,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        SqliteWithoutSaving = 3,
    }

    public enum MarkupBackColours
    {
        Transparent = 0,
        White = 1,
        // Names Core (110) uses; new members.
        None = 2,
        Opaque = 3,
    }

    public enum MarkupForeColours
    {
        Black = 0,
        Red = 1,
        Green = 2,
        Blue = 3,
        Cyan = 4,
        Yellow = 5,
        Magenta = 6,
        White = 7,
    }

    /// <summary>
    /// Bit flags spaced by powers of four (1, 4, 16, 64, 256), leaving the bits in between unused.
    /// ScanUsesAdminPassword | KfiUsesAdminPassword = 5.
    /// </summary>
    [System.Flags]
    public enum ModulePasswordState
    {
        PasswordsDisabled = 0,
        ScanUsesAdminPassword = 1,
        KfiUsesAdminPassword = 4,
        UploadUsesAdminPassword = 16,
        RoutingUsesAdminPassword = 64,
        ReportingUsesAdminPassword = 256,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AuditReporting = ReportingUsesAdminPassword,
        DocumentRouting = RoutingUsesAdminPassword,
        ExtractKeyfields = KfiUsesAdminPassword,
        Jobs = 512,
        KfiKeying = KfiUsesAdminPassword,
        None = PasswordsDisabled,
        Reporting = ReportingUsesAdminPassword,
        RouteBatches = RoutingUsesAdminPassword,
        ScanBatches = ScanUsesAdminPassword,
        Upload = UploadUsesAdminPassword,
        UploadBatches = UploadUsesAdminPassword,
    }

    public enum MoveLargeFilesTarget
    {
        None = 0,
        Folder = 1,
        Rule = 2,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        IntoRule = Rule,
        MoveToTemporaryFolder = Folder,
    }

    public enum NamingConflictActions
    {
        UndefinedAction = 0,
        AddVersionSuffix = 1,
        OverwriteExisting = 2,
        PromptUser = 3,
        AppendToExisting = 4,
        PrependToExisting = 5,
        // Names Core (110) uses; new members.
        AddADigit = 6,
        AddToExistingFile = AppendToExisting,
        AddVersion = AddVersionSuffix,
        OverwriteFile = OverwriteExisting,
        SaveFileAsCopy = 10,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Append = AppendToExisting,
        AutoIncrement = 11,
        Increment = 12,
        Overwrite = OverwriteExisting,
        Prepend = PrependToExisting,
        Prompt = PromptUser,
        PromptForNew = 13,
        SubVersion = 14,
        Version = AddVersionSuffix,
    }

    public enum NegateTypes
    {
        NegateNone = 0,
        NegateAlways = 1,
        NegateAuto = 2,
        // Names Core (110) uses; new members.
        Automatic = NegateAuto,
        NegateAfterBinarize = 4,
        None = NegateNone,
        On = NegateAlways,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Always = NegateAlways,
        Auto = NegateAuto,
        NoNegation = NegateNone,
        WhiteBackgroundOnBlackText = 5,
    }

    public enum NoiseFilterModes
    {
        None = 0,

        Auto = 1,

        LonePixel = 2,

        MajorityRule = 3,

        // Names the scanner code (112) uses; a name meaning an existing setting shares its value.
        AUTO = Auto,
        LONE_PIXEL = LonePixel,
        MAJORITY_RULE = MajorityRule,
        NONE = None,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        SingleLonePixel = LonePixel,
    }

    // OCR character sets
    [System.Flags]
    public enum OcrCharacterSets
    {
        /// <summary>
        /// Default (0) selects no particular set.
        /// </summary>
        Default = 0,

        Digit = 1 << 0,
        Uppercase = 1 << 1,
        Lowercase = 1 << 2,
        /// <summary>
        /// Alpha is Uppercase | Lowercase (2 + 4 = 6).
        /// </summary>
        Alpha = 6,
        Punctuation = 1 << 3,

        Miscellaneous = 1 << 4,

        /// <summary>
        /// All is 31, which covers bits 0 to 4 (digits to miscellaneous) but not Plus.
        /// </summary>
        All = 31,
        Plus = 1 << 5,

        /// <summary>
        /// Numbers is Digit | Plus (1 + 32 = 33).
        /// </summary>
        Numbers = 33,

        // Names the recognition engine code (103) uses; an alias only where the name says the same set.
        Nothing = Default,
        Digits = Digit,
        AsciiFull = 1 << 6,
        InitialCapitals = 1 << 7,
        Maths = 1 << 8,
        DigitsAndIC = Digit | InitialCapitals,
        // Names Core (110) uses; new members.
        Alphanumerics = 512,
        Latin = 1024,
        NonCorrectionCharacterSets = 2048,
        StandardAlphaNumeric = 4096,
        Zone = 8192,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        AlphaLower = Lowercase,
        AlphaUpper = Uppercase,
        Arithmetic = Maths,
        None = Default,
    }

    public enum OcrFillingMethods
    {
        Default = 0,
        DraftDot24 = 1,
        DraftDot9 = 2,
        OcrA = 3,
        OcrB = 4,
        OmniFont = 5,
        Medium = 6,
        // Names Core (110) uses; new members.
        AhdPlus = 7,
        IsolatedCharacterDetection = 8,
        None = 9,
        Rejected = 10,
        SingleColumnText = 11,
        Tesseract = 12,
    }

    public enum OdbcImageReturnTypes
    {
        BlobImageReturnType = 0,
        ImagePathReturnType = 1,
        // Names Core (110) uses; new members.
        BlobToNamedFile = 2,
        FilePath = ImagePathReturnType,
        ReturnBinaryContent = BlobImageReturnType,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Blob = BlobImageReturnType,
        UrlUncPath = 3,
    }

    public enum OdbcLookupTypes
    {
        None = 0,
        BuildListOnce = 1,
        BuildListKfiStartup = 2,
        BuildListDocument = 3,
        ReturnValueByPlaceHolder = 4,
        UserSearchLookupType = 5,
        ReturnImageByPlaceHolder = 6,
        LookupListV2 = 7,
        LookupListWithQuotesV2 = 8,
        Fallback = 9,
        // Names Core (110) uses; new members.
        AlwaysOnEnterHideValues = 10,
        Database = 11,
        DatabaseRebuild = 12,
        EveryQuery = 13,
        ImageThumbnails = 14,
        Never = 15,
        ODBC = 16,
        OnEnter = 17,
        OnReturn = 18,
        OnlyWhenItemCanBeRemoved = 19,
        Output = 20,
        Reusable = 21,
        SQL = 22,
        ShowImage = 23,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Always = 24,
        BuildListEveryKFI = BuildListKfiStartup,
        BuildListEveryTime = BuildListDocument,
        DataOnly = 25,
        Disabled = None,
        EmptyResults = 26,
        Folder_name = 27,
        ImageAndData = 28,
        LoadListAfterMatching = 29,
        Lookup = 30,
        PlaceholderDatasourceLookupWithFallback = Fallback,
        PreprocessingWithDependentFieldChanges = 31,
        ProcessFileBasedOnReturnedFileValue = 32,
        Table_style_dynamic = 33,
        Table_style_static = 34,
        Table_word = 35,
        UserSearch = UserSearchLookupType,
        WebService = 36,
        Web_service = 37,
    }

    public enum OdbcParameterTypes
    {
        TextType = 0,
        VarCharType = 1,
        IntegerType = 2,

        // Names used by callers in other files; an alias only where the name says the same member.
        DateAndTime = 3,
        Integer = IntegerType,
        String = 4,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Text = TextType,
        Varchar = VarCharType,
    }

    /// <summary>
    /// The numbering differs from PriraTorFileType and PriraTorTargetFileTypes; for example, Pdf is
    /// 1 here. Do not cast between these enums.
    /// </summary>
    public enum OutputFileTypes
    {
        Tif = 0,

        // Pdf now includes image only and IOCR Pdfs, with and with pdf/a levels
        Pdf = 1,

        Bmp = 2,

        Gif = 3,

        Jpg = 4,


        Jp2 = 5,

        Png = 6,


        Txt = 7,

        Rtf = 8,

        Doc = 9,

        DocX = 10,

        Xls = 11,

        XlsX = 12,
        // Names Core (110) uses; new members.
        Bmp_BMP = Bmp,
        DOC = Doc,
        DOCX = DocX,
        Doc_Word = Doc,
        Htm_HTML = 17,
        Jpg_JPG = Jpg,
        PDF = Pdf,
        Pdf_Image_PDF = Pdf,
        Pdf_Tracker = 21,
        Ppt_PowerPoint = 22,
        RTF = Rtf,
        Rtf_RichText = Rtf,
        SinglePageTif = 25,
        TIF = Tif,
        TXT = Txt,
        Tif_TIFF = Tif,
        Txt_OCR = Txt,
        XLS = Xls,
        XLSX = XlsX,
        Xls_Excel = Xls,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Docx = DocX,
        TIFF = Tif,
        Tiff = Tif,
        Xlsx = XlsX,
    }

    public enum PageOrderTypes
    {
        NoOrderType = 0,

        // Adds the back pages of a document to the end of the document in reverse order
        ReversePagesType = 1,

        // Adds the back pages of each document after the corresponding page
        BookPageType = 2,

        // The document contains no front pages - only a set of back pages that stand
        // alone as a document.
        BackPageOnlyType = 3,

        // Names the page order query uses for the same orders.
        InOrder = NoOrderType,
        Reverse = ReversePagesType,
        Booklet = BookPageType,

        // Moves the first page to the end.
        Amalgamate = 4,

        // Page indexes in their original order.
        OutOfOrder = 5,
        // Names Core (110) uses; new members.
        NA = 6,

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        None = NoOrderType,
        SimpleBooklet = 7,
    }
}
