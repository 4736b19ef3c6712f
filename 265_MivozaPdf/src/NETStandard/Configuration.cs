/*
 * Declares internal enumerations, a static class and a struct of integer constants, and two
 * interfaces, all without executable logic. The enums and constant holders reuse member names such
 * as addressPosition and activeWrapper. Each type is its own scope, so the same name has a
 * different value in each: addressPosition is 1633774708 in PageEditor, 0 in PathManager and 15 in
 * RegistryDesigner. Only WindowProvider connects to other types, by inheriting AspectSerializer
 * and passing SolutionStack and ControlInfo values through its methods.
 */
using System;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Every member has an explicit value, so reordering members keeps each value, but editing a
    /// value changes which name a given number casts back to. Values mostly rise in declaration
    /// order, but not always, so Enum.GetValues, which sorts by value, does not return members in
    /// declaration order. The largest value is below int.MaxValue (2147483647), so the default int
    /// underlying type holds them all.
    /// </summary>
    internal enum PageEditor
    {
        addressPosition = 1633774708,
        activeWrapper = 1633842790,
        activeSyncObject = 1633842797,
        previousValues = 1633842803,
        handlerLength = 1634103907,
        outputCache = 1634429038,
        nextColor = 1651275622,
        optionsList = 1651275629,
        windowCache = 1651275635,
        queryCollection = 1667329140,
        previousLog = 1667330917,
        parentUri = 1667460464,
        sessionLength = 1667654002,
        keywordsMap = 1667916660,
        childHandler = 1668049255,
        rootLine = 1668309876,
        generatorCount = 1668313968,
        currentTimer = 1668511592,
        namesLength = 1668641395,
        containerInstance = 1668689969,
        filterHeader = 1668689970,
        rootCancel = 1668689971,
        parentFont = 1668689972,
        cancelPosition = 1668689973,
        childName = 1668689974,
        messageAvailable = 1668689975,
        activeOptions = 1668689976,
        childOutput = 1668689977,
        managerID = 1668690224,
        sessionPosition = 1668690225,
        categoryToken = 1668690226,
        lockSet = 1668690227,
        urlMap = 1668690228,
        parentMessage = 1668690229,
        outputInitialized = 1668690230,
        userDataLength = 1668690231,
        variableAvailable = 1668690232,
        windowID = 1668690233,
        managerPosition = 1668690480,
        nextVersion = 1668690481,
        parentCategory = 1668690482,
        userDataList = 1668690483,
        activeFilter = 1668690484,
        logCache = 1668690485,
        sessionEnabled = 1668690486,
        nameAvailable = 1668690487,
        variableDisposed = 1668690488,
        keywordsCollection = 1668690489,
        previousFont = 1668690736,
        urlHandle = 1668690737,
        handlerDisposed = 1668690738,
        lineLength = 1668690739,
        uriEnabled = 1668690740,
        firstContainer = 1668690741,
        uriCache = 1668690742,
        currentLock = 1668690743,
        pathAvailable = 1668690744,
        handlerCount = 1668690745,
        cancelInstance = 1668690992,
        dataEnabled = 1668690993,
        previousName = 1668690994,
        rootVariable = 1668690995,
        reasonHeader = 1668690996,
        logHeader = 1668690997,
        rootTimer = 1668690998,
        syncObjectInitialized = 1668690999,
        containerPosition = 1668691000,
        nameSet = 1668691001,
        parentKeywords = 1668691248,
        wrapperInitialized = 1668691249,
        handlerMap = 1668691250,
        wrapperAvailable = 1668691251,
        activeVariable = 1668691252,
        cancelList = 1668691253,
        pathList = 1668691254,
        fontHandle = 1668691255,
        rootUserData = 1668691256,
        containerToken = 1668691257,
        dataID = 1668691504,
        containerCollection = 1668691505,
        lineList = 1668691506,
        parentUrl = 1668691507,
        rootId = 1668691508,
        previousWindow = 1668691509,
        addressMap = 1668691510,
        containerEnabled = 1668691511,
        queryEnabled = 1668691512,
        colorCollection = 1668691513,
        pathHeader = 1668691760,
        urlEnabled = 1668691761,
        previousPropStore = 1668691762,
        reasonHandle = 1668691763,
        windowAvailable = 1668691764,
        firstUri = 1668691765,
        cancelInitialized = 1668691766,
        reasonCache = 1668691767,
        firstLock = 1668691768,
        sessionHandle = 1668691769,
        messageList = 1668692016,
        messageHandle = 1668692017,
        optionsEnabled = 1668692018,
        childSession = 1668692019,
        fontSet = 1668692020,
        lastContainer = 1668692021,
        currentNode = 1668692022,
        lastAddress = 1668692023,
        lockInitialized = 1668692024,
        namesInitialized = 1668692025,
        managerSet = 1668692272,
        handlerHandle = 1668692273,
        pathCache = 1668692274,
        nextSession = 1668692275,
        childQuery = 1668692276,
        userDataHeader = 1668692277,
        sessionCount = 1668692278,
        rootUrl = 1668692279,
        nodeSet = 1668692280,
        messageDisposed = 1668692281,
        /// <summary>
        /// pathInitialized and captionEnabled drop below the 1668692281 just above them, so the
        /// ascending run breaks here.
        /// </summary>
        pathInitialized = 1664249955,
        captionEnabled = 1664250723,
        activeData = 1684632436,
        parentContainer = 1684826471,
        fontDisposed = 1684959085,
        variableCount = 1685351539,
        nextQuery = 1702391924,
        generatorHandle = 1717660788,
        uriPosition = 1718185522,
        namePosition = 1718185523,
        valuesLength = 1718185569,
        lastVariable = 1718378851,
        keywordsList = 1718772067,
        categoryID = 1719101796,
        windowList = 1751215206,
        handlerCache = 1751215214,
        urlAvailable = 1751215220,
        cancelDisposed = 1751741300,
        reasonInstance = 1751871073,
        urlInstance = 1751935335,
        nextVariable = 1752065900,
        valuesSet = 1752132207,
        managerCount = 1752656228,
        fontHeader = 1768843636,
        colorToken = 1769172844,
        rootHandler = 1769234796,
        wrapperHandle = 1784769652,
        previousCaption = 1785739064,
        nodeHandle = 1785739315,
        versionInitialized = 1785739568,
        /// <summary>
        /// categoryHeader (1785737268) is smaller than versionInitialized just above it, another
        /// place where declaration order and numeric order differ.
        /// </summary>
        categoryHeader = 1785737268,
        propStoreSet = 1801810542,
        parentWrapper = 1818649188,
        lastWrapper = 1818847073,
        userDataCollection = 1818914159,
        optionsToken = 1819178349,
        syncObjectSet = 1819239276,
        previousGenerator = 1819570785,
        lastOutput = 1819570797,
        idCache = 1835102827,
        namesCache = 1835361330,
        previousCancel = 1835361385,
        activeReason = 1835496043,
        userDataPosition = 1835756907,
        captionCount = 1836279156,
        namesToken = 1851878516,
        fontInstance = 1852597099,
        handlerPosition = 1853188980,
        @lock = 1853189490,
        valuesPosition = 1869509997,
        syncObjectList = 1869636196,
        previousUserData = 1869767790,
        fontPosition = 1869770349,
        lineHeader = 1885432948,
        containerCache = 1885561200,
        syncObjectEnabled = 1886088801,
        lastName = 1886287213,
        lastReason = 1886545254,
        currentMessage = 1886545267,
        messageEnabled = 1886614630,
        nextGenerator = 1886614643,
        currentValues = 1886873956,
        nodeDisposed = 1903651172,
        reasonDisposed = 1918987876,
        nameToken = 1919118452,
        activeLock = 1919644262,
        userData = 1919707495,
        activeMessage = 1919969382,
        nextCancel = 1920229988,
        firstReason = 1920232545,
        logInstance = 1920232557,
        generatorSet = 1920295545,
        idAvailable = 1920365166,
        rootPropStore = 1935764596,
        valuesCollection = 1936289382,
        rootWrapper = 1936292453,
        filterToken = 1936548720,
        valuesAvailable = 1936552044,
        lockHeader = 1936928817,
        dataCount = 1936928818,
        firstHandler = 1936928819,
        firstWindow = 1936928820,
        keywordsCount = 1936928821,
        firstGenerator = 1936928822,
        windowCollection = 1936928823,
        managerHeader = 1936928824,
        nextKeywords = 1936928825,
        childId = 1936929072,
        variableEnabled = 1936929073,
        currentWrapper = 1936929074,
        previousAddress = 1936929075,
        propStoreInstance = 1936929076,
        dataCollection = 1936929077,
        urlList = 1936929078,
        versionID = 1936929079,
        categorySet = 1936929080,
        windowInitialized = 1936929081,
        lastWindow = 1936929328,
        idDisposed = 1936946297,
        reasonCount = 1937007464,
        handlerSet = 1937072755,
        addressHandle = 1937076339,
        nameCount = 1937208168,
        propStoreDisposed = 1953068140,
        lineEnabled = 1953131887,
        timerMap = 1953390957,
        queryCount = 1953396077,
        addressLength = 1953653092,
        parentId = 1953982820,
        previousQuery = 1970170211,
        idHeader = 1986096244,
        logID = 1986098293,
        queryHandle = 1986359924,
        query = 1986552172,
        versionToken = 1986686319,
        optionsSet = 1986752097,
        childOptions = 1986753134,
        nameHeader = 1987076460,
        lastNode = 1987212338,
        namesSet = 1987212402,
        /// <summary>
        /// rootCaption has the largest value in the enum; adding a value above 2147483647 would
        /// need a wider underlying type such as uint or long.
        /// </summary>
        rootCaption = 2053468783,
    }

    /// <summary>
    /// Several names share one value: addressPosition and activeWrapper are both 0,
    /// activeSyncObject and previousValues both 1, windowCache and queryCollection both 6, and
    /// sessionLength and keywordsMap both 9. Aliased members compare equal, and Enum.ToString or
    /// Enum.GetName on such a value returns one of the aliases without saying which, so a number or
    /// name cannot tell them apart.
    /// </summary>
    internal enum PageToken
    {
        addressPosition = 0,
        activeWrapper = 0,
        activeSyncObject = 1,
        previousValues = 1,
        handlerLength = 2,
        outputCache = 3,
        nextColor = 4,
        optionsList = 5,
        windowCache = 6,
        queryCollection = 6,
        previousLog = 7,
        parentUri = 8,
        sessionLength = 9,
        keywordsMap = 9,
    }

    /// <summary>
    /// Each member is a single bit (1, 2, 4 and 8), so they combine with | into values from 1 to
    /// 15; for example, addressPosition | previousValues is 9. No member is 0, so
    /// default(PaneAttribute) has no name and ToString prints 0.
    /// </summary>
    [Flags]
    internal enum PaneAttribute
    {
        addressPosition = 1 << 0,
        activeWrapper = 1 << 1,
        activeSyncObject = 1 << 2,
        previousValues = 1 << 3,
    }

    /// <summary>
    /// Values run from 0 to 3 in sequence, so the default value 0 is addressPosition.
    /// </summary>
    internal enum PathManager
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
    }

    /// <summary>
    /// Holds int constants rather than enum members, so they mix with plain integer arithmetic
    /// without casts. As const fields, their values are substituted into each use at compile time.
    /// addressPosition and activeWrapper are both 15, and three of the values are negative.
    /// </summary>
    internal static class RegistryDesigner
    {
        internal const int addressPosition = 15;
        internal const int activeWrapper = 15;
        internal const int activeSyncObject = 0;
        internal const int previousValues = 1;
        internal const int handlerLength = 2;
        internal const int outputCache = -2;
        internal const int nextColor = -3;
        internal const int optionsList = -5;
        /// <summary>
        /// 16 &lt;&lt; 10 is 16384, which is sixteen times queryCollection.
        /// </summary>
        internal const int windowCache = 16 << 10;
        /// <summary>
        /// 1 &lt;&lt; 10 is 1024.
        /// </summary>
        internal const int queryCollection = 1 << 10;
    }

    /// <summary>
    /// Values run from -1 to 6, so default(SolutionSerializer) and any unassigned field are 0,
    /// which is activeWrapper, not the first-declared addressPosition.
    /// </summary>
    internal enum SolutionSerializer
    {
        addressPosition = -1,
        activeWrapper = 0,
        activeSyncObject = 1,
        previousValues = 2,
        handlerLength = 3,
        outputCache = 4,
        nextColor = 5,
        optionsList = 6,
    }

    /// <summary>
    /// Two members, 0 and 1; the default value is addressPosition.
    /// </summary>
    internal enum SolutionTree
    {
        addressPosition = 0,
        activeWrapper = 1,
    }

    /// <summary>
    /// Values start at 2 and run to 5, so the default value 0 matches no member, and a new field of
    /// this type holds an unnamed value until it is assigned.
    /// </summary>
    internal enum StoreSerializer
    {
        addressPosition = 2,
        activeWrapper = 3,
        activeSyncObject = 4,
        previousValues = 5,
    }

    /// <summary>
    /// Values run from 0 to 4 in sequence, with addressPosition as the default.
    /// </summary>
    internal enum SymbolLoader
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
    }

    /// <summary>
    /// addressPosition is 0 and stands for the empty set; the next six members are single bits from
    /// 1 to 32.
    /// </summary>
    [Flags]
    internal enum ToolbarEditor
    {
        addressPosition = 0,
        activeWrapper = 1 << 0,
        activeSyncObject = 1 << 1,
        previousValues = 1 << 2,
        handlerLength = 1 << 3,
        outputCache = 1 << 4,
        nextColor = 1 << 5,
        /// <summary>
        /// optionsList ORs all six bits: 1+2+4+8+16+32 = 63. HasFlag(optionsList) is therefore true
        /// only when every bit is set, while (value &amp; optionsList) != 0 is true when any one
        /// is.
        /// </summary>
        optionsList = activeWrapper | activeSyncObject | previousValues | handlerLength | outputCache | nextColor,
    }

    /// <summary>
    /// Two members, 0 and 1; the default value is addressPosition.
    /// </summary>
    internal enum ToolbarToken
    {
        addressPosition = 0,
        activeWrapper = 1,
    }

    /// <summary>
    /// A struct with only const members. Consts are static, so an instance carries no data, and
    /// every use reads the compile-time values directly.
    /// </summary>
    internal struct VectorLayout
    {
        internal const int addressPosition = 1651532643;
        internal const int activeWrapper = 1919251299;
        internal const int activeSyncObject = 1667523942;
        internal const int previousValues = 1668246642;
        internal const int handlerLength = 1668112752;
        internal const int outputCache = 1785737827;
        internal const int nextColor = 0;
        /// <summary>
        /// 0x11 is 17, the same bits as windowCache | queryCollection (0x10 | 0x01).
        /// </summary>
        internal const int optionsList = 0x11;
        internal const int windowCache = 0x10;
        internal const int queryCollection = 0x01;
        internal const int previousLog = 0x00;
        internal const int parentUri = 1919251300;
        internal const int sessionLength = 1718909296;
        internal const int keywordsMap = 1785737760;
        internal const int childHandler = 1768449138;
        internal const int rootLine = 7;
        internal const int generatorCount = 0;
        internal const int currentTimer = 1;
        internal const int namesLength = 256;
        internal const int containerInstance = 1685074537;
        internal const int filterHeader = 1785737832;
        internal const int rootCancel = 1783636000;
        internal const int parentFont = 1885564018;
        internal const int cancelPosition = 1920099697;
        internal const int childName = 1919251232;
        internal const int messageAvailable = 1970433056;
        internal const int activeOptions = 1970628964;
        internal const int childOutput = 1969843814;
        internal const int managerID = 1969451892;
        internal const int sessionPosition = 2020437024;
    }

    /// <summary>
    /// Values run from 0 to 5 in sequence, with addressPosition as the default.
    /// </summary>
    internal enum WindowScope
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
        outputCache = 5,
    }

    /// <summary>
    /// Marked [Flags] but numbered 0 to 6 instead of by single bits, so OR-ing members can land on
    /// another member: activeWrapper | activeSyncObject is 3, which is previousValues.
    /// addressPosition is 0, and HasFlag returns true for it on any value.
    /// </summary>
    [Flags]
    internal enum XmlFileAttribute
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
        outputCache = 5,
        nextColor = 6,
    }

    /// <summary>
    /// Fixes signatures only: methods that return one byte, short, int, long or double; methods
    /// that take one such value; two int properties; and UpdateContext, which takes a byte array
    /// and two ints. Any call order or side effects come from the implementing types.
    /// </summary>
    internal interface StoreStream
    {
        int SortContext { get; }

        int OrderSolution { get; }

        byte QuoteDeployment();

        byte FreeSolution();

        short DisableMenuItem();

        int HidePackage();

        int OpenStore();

        long SaveSolution();

        long EditXmlFile();

        double DisconnectPciture();

        double ToggleFunction();

        int CleanEmulator(int addressPosition);

        void UnregisterDirectory(int addressPosition);

        void EnableResource(int addressPosition);

        void RemoveActivator(int addressPosition);

        void EditActivator(long addressPosition);

        void FormatTextFile(double addressPosition);

        void ConnectTemplate(double addressPosition);

        void UncheckDockingPane();

        void ShowToolbox();

        int DetachPlugin();

        void ExtractEmulator(int addressPosition);

        byte InsertCondition();

        void UpdateContext(byte[] addressPosition, int activeWrapper, int activeSyncObject);

        void DisableDeployment(byte addressPosition);
    }

    /// <summary>
    /// Implementers must also supply every member inherited from AspectSerializer.
    /// </summary>
    internal interface WindowProvider : AspectSerializer
    {
        int ListEditor { get; }

        int ShowRegistry { get; }

        SolutionStack CopyServer(int addressPosition, int activeWrapper);

        /// <summary>
        /// TestPackage and FreeComponent have identical parameter and return types, so the compiler
        /// cannot catch a call made to one where the other was meant; only the method name
        /// separates them.
        /// </summary>
        ControlInfo TestPackage(int addressPosition, int activeWrapper, int activeSyncObject, SolutionStack previousValues, ControlInfo handlerLength);

        ControlInfo FreeComponent(int addressPosition, int activeWrapper, int activeSyncObject, SolutionStack previousValues, ControlInfo handlerLength);
    }
}
