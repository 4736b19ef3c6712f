/*
 * Declares internal contracts and named constant sets for other code in the Mivoza.Pdf.NETStandard
 * namespace; nothing here runs by itself. Two interfaces mostly expose integer properties and
 * integer-in, integer-out methods. A third works with long object numbers and an untyped context
 * object, and a delegate fixes the shape of a callback that takes a stream, a context and an
 * object number. The enums come in three shapes: counters that start at 0 and rise by one, [Flags]
 * sets of single bits or masks, and enums with large or scattered explicit values. Many enums
 * reuse the same member names, but each enum is its own type, so a name such as addressPosition
 * stands for a different number in each.
 */
using System;

namespace Mivoza.Pdf.NETStandard
{
    /// <summary>
    /// Contract with six read-only integer properties and a set of methods keyed by integer
    /// arguments; callers depend only on these signatures, so renaming or reordering parameters
    /// breaks every implementer at compile time.
    /// </summary>
    internal interface AspectSerializer
    {
        /// <summary>
        /// Read-only properties: implementers may compute them on each read or return stored
        /// values, and the contract allows either.
        /// </summary>
        int CheckRegistry { get; }
        int GenerateMenuItem { get; }
        int ExtractToolbox { get; }
        int DeleteNode { get; }
        int SaveActivity { get; }
        int CloneVector { get; }
        /// <summary>
        /// Single-argument lookups: each takes one int and returns one int, so an implementation
        /// can map indexes or codes without allocating.
        /// </summary>
        int CopyPath(int addressPosition);
        int BuildSelection(int addressPosition);
        int DeployContext(int addressPosition);
        int ClearStore(int addressPosition);
        int CloneView(int addressPosition);
        int ResolveToolbox(int addressPosition);
        /// <summary>
        /// ChangeConfig and DetachSelection take three ints with the same parameter names and
        /// order; swapping arguments at a call site still compiles because all three are int, so
        /// keep the addressPosition, activeWrapper, activeSyncObject order.
        /// </summary>
        int ChangeConfig(int addressPosition, int activeWrapper, int activeSyncObject);
        int DetachSelection(int addressPosition, int activeWrapper, int activeSyncObject);
        int RemoveConnection(int addressPosition, int activeWrapper);
        int SaveBuilder(int addressPosition, int activeWrapper);
        void InsertContext(int addressPosition, int activeWrapper);
        /// <summary>
        /// Only two members return void and take no result back: InsertContext, which takes two
        /// ints, and this parameterless call.
        /// </summary>
        void ConnectMenu();
        /// <summary>
        /// Takes and returns a ControlTree; the contract allows returning either the same instance
        /// or a new one, so callers should use the returned value.
        /// </summary>
        ControlTree OrderMenu(ControlTree addressPosition);
        int FormatBookmark(int addressPosition, int activeWrapper);
        int SortTreeNode(int addressPosition, int activeWrapper);
        int ToggleResource(int addressPosition);
        int QuoteAspect(int addressPosition);
        /// <summary>
        /// SplitImage is overloaded: passing a ControlTree picks this member, and calling with no
        /// arguments picks the int-returning one below. Overload resolution relies only on the
        /// argument list, so adding another parameterless SplitImage would not compile.
        /// </summary>
        ControlTree SplitImage(ControlTree addressPosition);
        int SplitImage();
        /// <summary>
        /// The only member that returns a SolutionStack; it is built from two int arguments.
        /// </summary>
        SolutionStack CopyServer(int addressPosition, int activeWrapper);
    }

    /// <summary>
    /// No base type is declared, so the underlying type is int. Every value lies between 1094861088
    /// and 1515864352, positive and below int.MaxValue, so nothing here overflows int. Casting an
    /// arbitrary int to Assembly always succeeds; only values equal to a listed constant map to a
    /// member name, and others print as plain numbers.
    /// </summary>
    internal enum Assembly
    {
        addressPosition = 1415669536,
        activeWrapper = 1094861088,
        activeSyncObject = 1094863648,
        previousValues = 1094928416,
        handlerLength = 1094930976,
        outputCache = 1094998304,
        nextColor = 1095125792,
        optionsList = 1095127584,
        windowCache = 1095194400,
        queryCollection = 1095323424,
        previousLog = 1095450912,
        parentUri = 1095521056,
        sessionLength = 1095521312,
        keywordsMap = 1095583776,
        childHandler = 1095649056,
        rootLine = 1095782472,
        generatorCount = 1095909664,
        currentTimer = 1095911200,
        namesLength = 1095911712,
        containerInstance = 1095912224,
        filterHeader = 1095978272,
        rootCancel = 1095980064,
        parentFont = 1096042528,
        cancelPosition = 1096176160,
        childName = 1096237344,
        messageAvailable = 1096371488,
        activeOptions = 1096434208,
        childOutput = 1096434976,
        managerID = 1111573536,
        sessionPosition = 1111573552,
        categoryToken = 1111574304,
        lockSet = 1111575584,
        urlMap = 1111576096,
        parentMessage = 1111577120,
        outputInitialized = 1111577888,
        userDataLength = 1111638816,
        variableAvailable = 1111642656,
        windowID = 1111705632,
        managerPosition = 1111708192,
        nextVersion = 1111775520,
        parentCategory = 1111837728,
        userDataList = 1111837984,
        activeFilter = 1111838240,
        logCache = 1111966496,
        sessionEnabled = 1111970080,
        nameAvailable = 1111970336,
        variableDisposed = 1112033568,
        keywordsCollection = 1112035104,
        previousFont = 1112099616,
        urlHandle = 1112099872,
        handlerDisposed = 1112101664,
        lineLength = 1112164896,
        uriEnabled = 1112229408,
        firstContainer = 1112295712,
        uriCache = 1112296224,
        currentLock = 1112296992,
        pathAvailable = 1112298528,
        handlerCount = 1112359456,
        cancelInstance = 1112362016,
        dataEnabled = 1112494880,
        previousName = 1112561952,
        rootVariable = 1112687904,
        reasonHeader = 1112688672,
        logHeader = 1112688928,
        rootTimer = 1112689952,
        syncObjectInitialized = 1112692768,
        containerPosition = 1112754208,
        nameSet = 1112754976,
        parentKeywords = 1112820000,
        wrapperInitialized = 1112822560,
        handlerMap = 1112885024,
        wrapperAvailable = 1113151008,
        activeVariable = 1128352544,
        cancelList = 1128354848,
        pathList = 1128418080,
        fontHandle = 1128482894,
        rootUserData = 1128612384,
        containerToken = 1128809760,
        dataID = 1128810272,
        containerCollection = 1128810528,
        lineList = 1128810784,
        parentUrl = 1128811296,
        rootId = 1128811312,
        previousWindow = 1128812320,
        addressMap = 1128812576,
        containerEnabled = 1128813088,
        /// <summary>
        /// Declaration order is not numeric order: queryEnabled (1128808736) is smaller than
        /// containerEnabled declared just before it. Enum.GetValues returns members sorted by
        /// value, not in source order, so code must not rely on position in this list.
        /// </summary>
        queryEnabled = 1128808736,
        colorCollection = 1128813856,
        pathHeader = 1128814880,
        urlEnabled = 1128744736,
        previousPropStore = 1128939808,
        reasonHandle = 1128942880,
        windowAvailable = 1129140768,
        firstUri = 1129271328,
        cancelInitialized = 1129271840,
        reasonCache = 1129272096,
        firstLock = 1129336864,
        sessionHandle = 1129465120,
        messageList = 1129468448,
        messageHandle = 1129468960,
        optionsEnabled = 1129529888,
        childSession = 1129532448,
        fontSet = 1129535776,
        lastContainer = 1129596704,
        currentNode = 1129663264,
        lastAddress = 1145130528,
        lockInitialized = 1145131552,
        namesInitialized = 1145133088,
        managerSet = 1145262624,
        handlerHandle = 1145394464,
        pathCache = 1145524000,
        nextSession = 1145524768,
        childQuery = 1145587488,
        userDataHeader = 1145591328,
        sessionCount = 1145655584,
        rootUrl = 1145656864,
        nodeSet = 1145721376,
        messageDisposed = 1145721392,
        pathInitialized = 1145980704,
        captionEnabled = 1145981472,
        activeData = 1145981728,
        parentContainer = 1146243360,
        fontDisposed = 1146440224,
        variableCount = 1146441248,
        nextQuery = 1146768928,
        generatorHandle = 1161972000,
        uriPosition = 1162039840,
        namePosition = 1162104608,
        valuesLength = 1162234144,
        lastVariable = 1162628128,
        keywordsList = 1162693408,
        categoryID = 1162757920,
        windowList = 1163024928,
        handlerCache = 1163087904,
        urlAvailable = 1163089184,
        cancelDisposed = 1163151648,
        reasonInstance = 1163219232,
        urlInstance = 1163283232,
        nextVariable = 1163284000,
        valuesSet = 1163347232,
        managerCount = 1178684960,
        fontHeader = 1178684976,
        colorToken = 1178685984,
        rootHandler = 1178686496,
        wrapperHandle = 1179209248,
        previousCaption = 1179273504,
        nodeHandle = 1179403552,
        versionInitialized = 1179471904,
        categoryHeader = 1179534624,
        propStoreSet = 1179602464,
        parentWrapper = 1179603744,
        lastWrapper = 1179795744,
        userDataCollection = 1179796256,
        optionsToken = 1179797792,
        syncObjectSet = 1179798560,
        previousGenerator = 1179799584,
        lastOutput = 1179926816,
        idCache = 1179995168,
        namesCache = 1179997728,
        previousCancel = 1195459616,
        activeReason = 1195459872,
        userDataPosition = 1195460384,
        captionCount = 1195461664,
        namesToken = 1195463200,
        fontInstance = 1195464480,
        handlerPosition = 1195727392,
        /// <summary>
        /// The @ prefix lets the C# keyword lock serve as a member name; code writes
        /// Assembly.@lock, while reflection and ToString report the name as lock.
        /// </summary>
        @lock = 1195984928,
        valuesPosition = 1195985952,
        syncObjectList = 1195985968,
        previousUserData = 1196118048,
        fontPosition = 1196182304,
        lineHeader = 1196251680,
        containerCache = 1196314144,
        syncObjectEnabled = 1196377888,
        lastName = 1196379680,
        lastReason = 1196576288,
        currentMessage = 1196576544,
        messageEnabled = 1196769568,
        nextGenerator = 1196770080,
        currentValues = 1196770848,
        nodeDisposed = 1196771872,
        reasonDisposed = 1196775968,
        nameToken = 1212238112,
        activeLock = 1212238880,
        userData = 1212240416,
        activeMessage = 1212241184,
        nextCancel = 1212241696,
        firstReason = 1212242208,
        logInstance = 1212242464,
        generatorSet = 1212304928,
        idAvailable = 1212502560,
        rootPropStore = 1212763168,
        valuesCollection = 1212763680,
        rootWrapper = 1213022496,
        filterToken = 1213025824,
        valuesAvailable = 1213026080,
        lockHeader = 1213088800,
        dataCount = 1213145120,
        firstHandler = 1213352224,
        firstWindow = 1213355552,
        keywordsCount = 1213550112,
        firstGenerator = 1213809952,
        windowCollection = 1213809968,
        managerHeader = 1229078816,
        nextKeywords = 1229079072,
        childId = 1229082400,
        variableEnabled = 1229606688,
        currentWrapper = 1229213472,
        previousAddress = 1229735200,
        propStoreInstance = 1229737760,
        dataCollection = 1229865248,
        urlList = 1229866016,
        versionID = 1229866784,
        categorySet = 1229870368,
        windowInitialized = 1229998880,
        lastWindow = 1230000200,
        idDisposed = 1230129440,
        reasonCount = 1230132256,
        handlerSet = 1230195744,
        addressHandle = 1230196000,
        nameCount = 1230258464,
        propStoreDisposed = 1230459424,
        lineEnabled = 1245793568,
        timerMap = 1245793824,
        queryCount = 1245795872,
        addressLength = 1245859616,
        parentId = 1245926432,
        previousQuery = 1246316832,
        idHeader = 1247101984,
        logID = 1247104032,
        queryHandle = 1262567968,
        query = 1262567984,
        versionToken = 1262568224,
        optionsSet = 1262570528,
        childOptions = 1262571040,
        nameHeader = 1262572064,
        lastNode = 1262572576,
        namesSet = 1262574112,
        rootCaption = 1262765344,
        childTimer = 1262829856,
        nodeInstance = 1262830112,
        lockToken = 1262832416,
        logMap = 1262961952,
        filterLength = 1263026464,
        addressToken = 1263029024,
        firstSyncObject = 1263029536,
        captionHeader = 1263031072,
        cancelSet = 1263031328,
        keywordsInstance = 1263031840,
        parentPath = 1263032096,
        firstName = 1263094560,
        previousNode = 1263096352,
        firstValues = 1263096608,
        logInitialized = 1263097120,
        lockMap = 1263158304,
        windowDisposed = 1263161376,
        rootLog = 1263163936,
        filterSet = 1263226400,
        currentGenerator = 1263291680,
        filterPosition = 1263354400,
        timerPosition = 1263357472,
        nameInstance = 1263357728,
        propStoreInitialized = 1263358752,
        messageLength = 1263360544,
        currentData = 1263424032,
        rootKeywords = 1263485984,
        previousLine = 1263487008,
        childCaption = 1263487776,
        activeColor = 1263488544,
        lineAvailable = 1263488288,
        managerHandle = 1263488560,
        cancelCache = 1263489056,
        lockID = 1263489568,
        generatorEnabled = 1263489824,
        dataHandle = 1263491616,
        nodeList = 1263553568,
        firstData = 1263683872,
        fontList = 1263684384,
        address = 1263684640,
        nodeEnabled = 1263684896,
        category = 1263685152,
        lastLog = 1263686688,
        addressCount = 1263749152,
        uriID = 1263749168,
        addressID = 1263749408,
        nextValues = 1263750432,
        versionSet = 1263752992,
        handlerHeader = 1263878432,
        currentPath = 1263880480,
        nodeCollection = 1263881248,
        dataDisposed = 1263881504,
        keywordsPosition = 1263882784,
        outputCount = 1263883552,
        logList = 1263884576,
        fontToken = 1264143136,
        namesHandle = 1264145696,
        childPath = 1279345696,
        lockPosition = 1279346720,
        uriInstance = 1279347488,
        parentPropStore = 1279348000,
        filterCollection = 1279348512,
        currentUserData = 1279349792,
        syncObjectPosition = 1279351328,
        windowToken = 1279480352,
        colorLength = 1279544096,
        currentSession = 1279613472,
        lastValues = 1279871520,
        firstFont = 1279872288,
        lastLine = 1279872544,
        childData = 1279873824,
        namesCollection = 1279938592,
        firstLog = 1280002336,
        log = 1280131360,
        wrapperID = 1280131616,
        sessionList = 1280134944,
        keywordsHandle = 1280136992,
        lineToken = 1280265504,
        messageInitialized = 1280459552,
        firstCategory = 1280524832,
        firstNames = 1280527648,
        rootFilter = 1280591904,
        currentCaption = 1280596512,
        namesList = 1280655648,
        node = 1280655904,
        optionsInitialized = 1280657184,
        pathHandle = 1280657440,
        childFont = 1280659232,
        nextTimer = 1280723232,
        windowEnabled = 1296122912,
        valuesInstance = 1296123680,
        categoryHandle = 1296123936,
        captionLength = 1296124448,
        rootAddress = 1296124704,
        parentOptions = 1296124960,
        addressList = 1296125216,
        sessionAvailable = 1296125472,
        timerEnabled = 1296125984,
        parentSyncObject = 1296126496,
        wrapperList = 1296127776,
        sessionDisposed = 1296191008,
        previousOutput = 1296191264,
        childVariable = 1296255008,
        versionCollection = 1296257568,
        childMessage = 1296319776,
        nextId = 1296323104,
        logCollection = 1296387616,
        userDataDisposed = 1296388640,
        propStoreHandle = 1296449824,
        addressHeader = 1296450848,
        valuesCount = 1296649760,
        lastMessage = 1296652832,
        captionCache = 1296778272,
        queryLength = 1296781856,
        previousContainer = 1296783136,
        reasonAvailable = 1296844064,
        valuesID = 1296844576,
        uriCount = 1296846368,
        fontMap = 1296847392,
        activeQuery = 1296849184,
        lockEnabled = 1296974880,
        queryAvailable = 1296975648,
        namesID = 1296976160,
        outputHandle = 1296976672,
        idID = 1296980000,
        windowHandle = 1297041440,
        rootLock = 1297042208,
        wrapperToken = 1297042464,
        currentLog = 1297042976,
        captionMap = 1297044000,
        categoryInitialized = 1297044256,
        versionList = 1297238304,
        reasonList = 1297369120,
        propStoreCount = 1297371936,
        sessionMap = 1297436192,
        captionPosition = 1297437472,
        activeVersion = 1297566752,
        urlCache = 1297569568,
        parentCancel = 1297698336,
        timerCache = 1297763872,
        firstUserData = 1312900896,
        handlerList = 1312901152,
        versionInstance = 1312902688,
        lastKeywords = 1312903200,
        generatorInstance = 1312903968,
        firstId = 1312904480,
        currentKeywords = 1312904736,
        containerHeader = 1313034784,
        nodePosition = 1313096224,
        childAddress = 1313096480,
        queryToken = 1313097504,
        categoryCollection = 1313100576,
        urlCollection = 1313165344,
        captionList = 1313167136,
        childWindow = 1313292576,
        keywordsToken = 1313296928,
        childLock = 1313358624,
        valuesHandle = 1313428256,
        containerLength = 1313428768,
        previousNames = 1313557536,
        dataInitialized = 1313558304,
        variableCache = 1313621024,
        generatorMap = 1313817888,
        currentHandler = 1313818400,
        timerSet = 1313821216,
        userDataInstance = 1313822240,
        captionID = 1314082080,
        /// <summary>
        /// previousUrl is exactly captionID + 1 (1314082080 + 1 = 1314082081), so any range or mask
        /// check on nearby values must keep the two apart.
        /// </summary>
        previousUrl = 1314082081,
        namesHeader = 1314082592,
        currentPropStore = 1314144544,
        syncObject = 1314148128,
        childLog = 1314475296,
        versionEnabled = 1314475552,
        optionsCollection = 1314537760,
        timerHeader = 1329809696,
        wrapperLength = 1329812000,
        outputList = 1330266656,
        wrapperEnabled = 1330792736,
        nodeAvailable = 1330794272,
        currentNames = 1330860832,
        propStoreToken = 1346453792,
        childCancel = 1346455328,
        generatorID = 1346456608,
        childNames = 1346456864,
        handlerInstance = 1346457120,
        syncObjectLength = 1346457632,
        parentSession = 1346457648,
        currentWindow = 1346458400,
        caption = 1346458912,
        cancelAvailable = 1346585376,
        optionsMap = 1346585632,
        reasonEnabled = 1346650912,
        parentLine = 1346851360,
        lockList = 1346915104,
        sessionInitialized = 1346979872,
        currentCategory = 1346980896,
        captionInitialized = 1347176224,
        handlerInitialized = 1347177248,
        messageMap = 1347244832,
        pathCount = 1347306016,
        rootReason = 1347373088,
        fontCollection = 1347374624,
        optionsCount = 1347571488,
        lockHandle = 1347700512,
        containerHandle = 1347899168,
        managerMap = 1363758624,
        currentOptions = 1364542240,
        nameLength = 1364543520,
        rootSyncObject = 1364548128,
        generatorCollection = 1364609312,
        fontInitialized = 1364674592,
        variableMap = 1380010528,
        messageCache = 1380012576,
        sessionHeader = 1380078880,
        rootCategory = 1380143648,
        filterInitialized = 1380272672,
        childSyncObject = 1380532512,
        nodeCache = 1380533792,
        cancelMap = 1380537376,
        nodeID = 1380669216,
        reasonPosition = 1380799264,
        generatorLength = 1380800800,
        uriDisposed = 1380928800,
        currentVersion = 1380931872,
        nextPath = 1381194016,
        dataHeader = 1381256480,
        childKeywords = 1381318944,
        namesDisposed = 1381322272,
        nextCaption = 1381322784,
        rootWindow = 1381323552,
        lineInstance = 1396786208,
        valuesDisposed = 1396788768,
        logLength = 1396790048,
        childUserData = 1396790304,
        addressCache = 1396791584,
        lastData = 1396919840,
        messageCount = 1396920096,
        queryInitialized = 1397050144,
        lineMap = 1397050400,
        sessionSet = 1397178656,
        idInstance = 1397182240,
        lineCollection = 1397183264,
        parentWindow = 1397246240,
        idHandle = 1397247520,
        propStoreLength = 1397309984,
        firstWrapper = 1397310496,
        activeUserData = 1397311264,
        filterDisposed = 1397445408,
        idInitialized = 1397446944,
        urlDisposed = 1396921120,
        queryPosition = 1397506336,
        rootVersion = 1397511712,
        currentUri = 1397574688,
        activeLine = 1397575456,
        pathCollection = 1397637408,
        firstFilter = 1397637424,
        namesInstance = 1397638176,
        previousMessage = 1397639200,
        nextHandler = 1397639968,
        nextAddress = 1397704480,
        queryList = 1397706784,
        rootManager = 1397707808,
        childGenerator = 1397836064,
        managerCollection = 1397899808,
        rootGenerator = 1397900320,
        categoryMap = 1397902112,
        previousVersion = 1397903904,
        timerHandle = 1397967904,
        wrapperDisposed = 1397968160,
        lineSet = 1398034720,
        rootFont = 1398098720,
        captionSet = 1398099488,
        activeLog = 1398100512,
        keywordsEnabled = 1398161696,
        wrapperPosition = 1398162720,
        windowCount = 1398227232,
        parentVariable = 1398229792,
        dataPosition = 1398233632,
        firstKeywords = 1398297632,
        nameEnabled = 1398297888,
        managerLength = 1398361120,
        urlSet = 1398362656,
        lockCache = 1398362693,
        dataCache = 1398362698,
        variablePosition = 1398362702,
        lineHandle = 1398426656,
        nameDisposed = 1413562912,
        handlerEnabled = 1413564960,
        nameList = 1413565728,
        lastPropStore = 1413567520,
        lastGenerator = 1413698080,
        categoryCount = 1413760032,
        lastQuery = 1413827616,
        uriSet = 1413829664,
        nextFilter = 1413958688,
        queryDisposed = 1413959200,
        previousManager = 1413960224,
        managerAvailable = 1413962016,
        lineDisposed = 1414021408,
        captionToken = 1414026272,
        propStore = 1414087200,
        versionMap = 1414092320,
        valuesInitialized = 1414221088,
        rootPath = 1414350880,
        uriToken = 1414352416,
        nodeLength = 1414414624,
        childNode = 1414415648,
        userDataToken = 1414416160,
        logAvailable = 1414480928,
        firstQuery = 1414480944,
        captionDisposed = 1414547744,
        colorMap = 1414679328,
        containerAvailable = 1414743840,
        parentCaption = 1414744608,
        optionsAvailable = 1414873376,
        pathInstance = 1414876448,
        currentLine = 1414876192,
        timerToken = 1414878752,
        syncObjectMap = 1414941728,
        activeWindow = 1415006496,
        parentNames = 1415141920,
        previousOptions = 1415204128,
        keywordsLength = 1415204640,
        wrapperHeader = 1430539552,
        wrapperCache = 1430999584,
        namesMap = 1431126560,
        parentLog = 1431454752,
        nextNode = 1431519776,
        windowLength = 1431914272,
        lockDisposed = 1431978528,
        variableToken = 1447379744,
        colorID = 1447382560,
        generator = 1447646240,
        reason = 1448037408,
        addressAvailable = 1448234784,
        lineInitialized = 1463885856,
        urlInitialized = 1463895840,
        optionsInstance = 1463898656,
        reasonLength = 1464029728,
        rootOutput = 1464159264,
        pathDisposed = 1464618528,
        lastCaption = 1464616480,
        cancelID = 1465142560,
        childReason = 1480737824,
        generatorAvailable = 1481328160,
        parentHandler = 1481134880,
        pathMap = 1481261600,
        wrapperInstance = 1481590560,
        previousCategory = 1481655584,
        rootColor = 1497451296,
        lastCancel = 1497452320,
        rootOptions = 1497452576,
        outputLength = 1497514272,
        currentName = 1497584160,
        addressCollection = 1497973536,
        logToken = 1497976096,
        logDisposed = 1514488096,
        versionPosition = 1514620960,
        querySet = 1514684704,
        activeCategory = 1514684705,
        keywordsHeader = 1514686496,
        idPosition = 1514688544,
        wrapperCollection = 1514689312,
        lastHandler = 1514689568,
        currentFilter = 1515078688,
        propStoreHeader = 1515539488,
        /// <summary>
        /// firstNode holds the largest value in the enum, 1515864352, about 630 million below
        /// int.MaxValue.
        /// </summary>
        firstNode = 1515864352,
    }

    /// <summary>
    /// Three consecutive values from 0; default(BookmarkCollection) is addressPosition because an
    /// unset enum field is 0.
    /// </summary>
    internal enum BookmarkCollection
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
    }

    /// <summary>
    /// Same names and values 0–5 as ConfigQueue below, but the types are distinct. Moving a value
    /// between them needs an explicit cast, which copies the integer unchanged.
    /// </summary>
    internal enum BuilderCollection
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
        outputCache = 5,
    }

    /// <summary>
    /// Mirrors BuilderCollection, 0 through 5; a new member must be added to both by hand to keep
    /// the numbers aligned.
    /// </summary>
    internal enum ConfigQueue
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
        outputCache = 5,
    }

    /// <summary>
    /// Counter enum from 0 to 23 with one trailing member that gets its value implicitly.
    /// </summary>
    internal enum ContextHelper
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
        outputCache = 5,
        nextColor = 6,
        optionsList = 7,
        windowCache = 8,
        queryCollection = 9,
        previousLog = 10,
        parentUri = 11,
        sessionLength = 12,
        keywordsMap = 13,
        childHandler = 14,
        rootLine = 15,
        generatorCount = 16,
        currentTimer = 17,
        namesLength = 18,
        containerInstance = 19,
        filterHeader = 20,
        rootCancel = 21,
        parentFont = 22,
        cancelPosition = 23,
    
        /// <summary>
        /// With no explicit value, batchBuildFile takes the previous value plus one: cancelPosition
        /// is 23, so batchBuildFile is 24. Inserting a member above it shifts this number.
        /// </summary>
        batchBuildFile,
}

    /// <summary>
    /// Two-state enum, 0 and 1; default(ContextScope) is addressPosition.
    /// </summary>
    internal enum ContextScope
    {
        addressPosition = 0,
        activeWrapper = 1,
    }

    /// <summary>
    /// Flags enum with one bit, value 1 and no zero member, so default(ControlTable) has no name
    /// and ToString gives "0".
    /// </summary>
    [Flags]
    internal enum ControlTable
    {
        addressPosition = 1 << 0,
    }

    /// <summary>
    /// Five consecutive values, 0 through 4; casting 5 or more gives an unnamed DeviceContext.
    /// </summary>
    internal enum DeviceContext
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
    }

    /// <summary>
    /// Flags enum whose members are single bits declared out of bit order. Bits 0–2 and 12–26 are
    /// used and bits 3–11 are not. No member is 0, so an empty combination has no name.
    /// </summary>
    [Flags]
    internal enum DirectoryDictionary
    {
        addressPosition = 1 << 0,
        activeWrapper = 1 << 1,
        activeSyncObject = 1 << 2,
        /// <summary>
        /// The jump from bit 2 to bit 14 gives 1 &lt;&lt; 14 = 16384, so these members do not
        /// overlap the low three bits.
        /// </summary>
        previousValues = 1 << 14,
        handlerLength = 1 << 15,
        outputCache = 1 << 16,
        /// <summary>
        /// nextColor and keywordsMap are both 1 &lt;&lt; 25 = 33554432, so they compare equal, a
        /// set containing one always contains the other, and ToString may print either name.
        /// </summary>
        nextColor = 1 << 25,
        /// <summary>
        /// Bits 12 and 13 (4096 and 8192) come after bit 25 in the source; the value, not the
        /// declaration order, decides which bit a member sets.
        /// </summary>
        optionsList = 1 << 12,
        windowCache = 1 << 13,
        queryCollection = 1 << 20,
        previousLog = 1 << 22,
        parentUri = 1 << 23,
        sessionLength = 1 << 24,
        keywordsMap = 1 << 25,
        childHandler = 1 << 17,
        rootLine = 1 << 18,
        generatorCount = 1 << 19,
        currentTimer = 1 << 21,
        /// <summary>
        /// namesLength is 1 &lt;&lt; 26 = 67108864, the highest bit used, still well inside int.
        /// </summary>
        namesLength = 1 << 26,
    }

    /// <summary>
    /// Three consecutive values from 0, laid out like BookmarkCollection but as a separate type.
    /// </summary>
    internal enum DockingPaneScope
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
    }

    /// <summary>
    /// Explicit values with no common step: 9, 12, 256, 257, 258, 4096 and 4097. Arithmetic on
    /// members yields unnamed values, so compare against members instead of stepping through them.
    /// </summary>
    internal enum FileEditor
    {
        addressPosition = 9,
        activeWrapper = 12,
        /// <summary>
        /// activeSyncObject is 4096 and nextColor is 4097, while previousValues through outputCache
        /// run 256–258; each group is contiguous on its own.
        /// </summary>
        activeSyncObject = 4096,
        previousValues = 256,
        handlerLength = 257,
        outputCache = 258,
        nextColor = 4097,
    }

    /// <summary>
    /// Flags enum with five single bits in the low byte and one mask over the next byte.
    /// </summary>
    [Flags]
    internal enum GroupSite
    {
        addressPosition = 1 << 0,
        activeWrapper = 1 << 1,
        activeSyncObject = 1 << 2,
        previousValues = 1 << 3,
        handlerLength = 1 << 4,
        /// <summary>
        /// 0xFF00 is 65280, bits 8 through 15; it shares no bit with the low five members (1, 2, 4,
        /// 8, 16), so ANDing a value with outputCache isolates those high bits only.
        /// </summary>
        outputCache = 0xFF00,
    }

    /// <summary>
    /// Contract built around long object numbers and a context passed as plain object; each
    /// implementation must cast saveContext to the type it expects.
    /// </summary>
    internal interface GroupToken
    {
        /// <summary>
        /// Read-write number held by the implementing object, typed long like the objectNumber
        /// parameters below.
        /// </summary>
        long Number { get; set; }

        bool ProcessObject(object saveContext);

        /// <summary>
        /// AssignObjectNumber and AssignObjectNumberNoCheck have identical signatures and both
        /// return a long; which one runs is chosen only by name.
        /// </summary>
        long AssignObjectNumber(object saveContext, long objectNumber);

        long AssignObjectNumberNoCheck(object saveContext, long objectNumber);

        /// <summary>
        /// Write and WriteNoCheck also share one signature and return nothing; any outcome reaches
        /// the caller only through side effects or exceptions.
        /// </summary>
        void Write(object saveContext, long objectNumber);

        void WriteNoCheck(object saveContext, long objectNumber);
    }

    /// <summary>
    /// A delegate type, not an event-data class: it names a void method signature receiving a
    /// System.IO.Stream, a ConditionInvoker and a long object number, and any method with that
    /// exact parameter list can be assigned to it.
    /// </summary>
    internal delegate void IconEventArgs(System.IO.Stream sourceStream, ConditionInvoker saveContext, long objectNumber);

    /// <summary>
    /// Explicit values from 254 upward with gaps, for example 259 to 262 and 342 to 512, then one
    /// large outlier at the end. Values in the gaps are not members.
    /// </summary>
    internal enum IconSettings
    {
        addressPosition = 254,
        activeWrapper = 255,
        activeSyncObject = 256,
        previousValues = 257,
        handlerLength = 258,
        outputCache = 259,
        nextColor = 262,
        optionsList = 263,
        windowCache = 264,
        queryCollection = 265,
        previousLog = 266,
        parentUri = 269,
        sessionLength = 270,
        keywordsMap = 271,
        childHandler = 272,
        rootLine = 273,
        generatorCount = 274,
        currentTimer = 277,
        namesLength = 278,
        containerInstance = 279,
        filterHeader = 280,
        rootCancel = 281,
        parentFont = 282,
        cancelPosition = 283,
        childName = 284,
        messageAvailable = 285,
        activeOptions = 286,
        childOutput = 287,
        managerID = 288,
        sessionPosition = 289,
        categoryToken = 290,
        lockSet = 291,
        urlMap = 292,
        parentMessage = 293,
        outputInitialized = 296,
        userDataLength = 297,
        variableAvailable = 301,
        windowID = 305,
        managerPosition = 306,
        nextVersion = 315,
        parentCategory = 316,
        userDataList = 317,
        activeFilter = 318,
        logCache = 319,
        sessionEnabled = 320,
        nameAvailable = 321,
        variableDisposed = 322,
        keywordsCollection = 323,
        previousFont = 324,
        urlHandle = 325,
        handlerDisposed = 332,
        lineLength = 333,
        uriEnabled = 334,
        firstContainer = 336,
        uriCache = 337,
        currentLock = 338,
        pathAvailable = 339,
        handlerCount = 340,
        cancelInstance = 341,
        dataEnabled = 342,
        /// <summary>
        /// previousName restarts at 512 after dataEnabled at 342, so the members form a 254–342
        /// band and a 512–532 band.
        /// </summary>
        previousName = 512,
        rootVariable = 513,
        reasonHeader = 514,
        logHeader = 515,
        rootTimer = 517,
        syncObjectInitialized = 518,
        containerPosition = 519,
        nameSet = 520,
        parentKeywords = 521,
        wrapperInitialized = 529,
        handlerMap = 530,
        wrapperAvailable = 531,
        activeVariable = 532,
        /// <summary>
        /// cancelList is 33432, far beyond 532, yet still fits the default int underlying type.
        /// </summary>
        cancelList = 33432,
    }

    /// <summary>
    /// Contract shaped like AspectSerializer: twelve read-only integer properties plus methods
    /// taking ints, ControlTree or ControlInfo.
    /// </summary>
    internal interface IconSite
    {
        int ToggleCommand { get; }
        int EditToolbox { get; }
        int SearchTextFile { get; }
        int ChangeStub { get; }
        int FreeDialog { get; }
        int DeployResource { get; }
        int AttachSymbol { get; }
        int BatchBuildClient { get; }
        int RebuildFile { get; }
        int CopyDockingPane { get; }
        int BuildBitmap { get; }
        int UpdateSolution { get; }
        /// <summary>
        /// One-int lookups; as elsewhere here, the parameter names carry no type safety, and any
        /// int is accepted.
        /// </summary>
        int CleanBitmap(int addressPosition);
        int CleanSelection(int addressPosition);
        int LoadCondition(int addressPosition, int activeWrapper);
        int BatchBuildWindow(int addressPosition, int activeWrapper);
        int DisposePath(int addressPosition);
        int CopyIcon(int addressPosition);
        int DisconnectXmlFile(int addressPosition);
        void UnregisterNetwork(int addressPosition, int activeWrapper);
        void ListGroup();
        /// <summary>
        /// Takes and returns a ControlTree; callers should keep the returned reference, because the
        /// contract allows a new instance.
        /// </summary>
        ControlTree ResolveConfig(ControlTree addressPosition);
        int GenerateAction(int addressPosition);
        int PrintFile(int addressPosition);
        /// <summary>
        /// Overloaded like SplitImage: a ControlTree argument picks this member and an empty
        /// argument list picks the int-returning one that follows.
        /// </summary>
        ControlTree ReplacePane(ControlTree addressPosition);
        int ReplacePane();
        int RebuildDevice(int addressPosition);
        /// <summary>
        /// ListDeployment and CheckSymbol share the signature (ControlInfo, int) returning
        /// ControlInfo, so swapping one call for the other still compiles.
        /// </summary>
        ControlInfo ListDeployment(ControlInfo addressPosition, int activeWrapper);
        ControlInfo CheckSymbol(ControlInfo addressPosition, int activeWrapper);
    }

    /// <summary>
    /// Consecutive from 0 to 6, then optionsList is 8; the value 7 has no name here.
    /// </summary>
    internal enum LineSet
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
        outputCache = 5,
        nextColor = 6,
        /// <summary>
        /// Value 8 is explicit, so adding a member after nextColor without a value would take 7,
        /// not collide with optionsList.
        /// </summary>
        optionsList = 8,
    }

    /// <summary>
    /// Thirty-two consecutive members, 0 through 31, with no gaps; the member count equals lockSet
    /// + 1.
    /// </summary>
    internal enum MenuItemInfo
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
        outputCache = 5,
        nextColor = 6,
        optionsList = 7,
        windowCache = 8,
        queryCollection = 9,
        previousLog = 10,
        parentUri = 11,
        sessionLength = 12,
        keywordsMap = 13,
        childHandler = 14,
        rootLine = 15,
        generatorCount = 16,
        currentTimer = 17,
        namesLength = 18,
        containerInstance = 19,
        filterHeader = 20,
        rootCancel = 21,
        parentFont = 22,
        cancelPosition = 23,
        childName = 24,
        messageAvailable = 25,
        activeOptions = 26,
        childOutput = 27,
        managerID = 28,
        sessionPosition = 29,
        categoryToken = 30,
        lockSet = 31,
    }

    /// <summary>
    /// Five consecutive values, 0 through 4.
    /// </summary>
    internal enum MenuItemLayout
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        handlerLength = 4,
    }

    /// <summary>
    /// Four consecutive values, 0 through 3.
    /// </summary>
    internal enum MenuOptions
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
    }

    /// <summary>
    /// Flags enum with a named zero, five single bits, and a member naming all five together.
    /// </summary>
    [Flags]
    internal enum OptionsSettings
    {
        /// <summary>
        /// Zero is named, so default(OptionsSettings) and an empty combination both print as
        /// addressPosition.
        /// </summary>
        addressPosition = 0,
        activeWrapper = 1 << 0,
        activeSyncObject = 1 << 1,
        previousValues = 1 << 2,
        handlerLength = 1 << 3,
        outputCache = 1 << 4,
        /// <summary>
        /// 31 is 1 + 2 + 4 + 8 + 16, the union of the five bits above; (value &amp; nextColor) ==
        /// nextColor holds only when all five are set.
        /// </summary>
        nextColor = 31,
    }

    /// <summary>
    /// Struct used only as a holder for const fields, some typed short and some int; const values
    /// are copied into each use site at compile time. No instance fields are declared, so instances
    /// carry no data.
    /// </summary>
    internal struct PackageResolver
    {
        /// <summary>
        /// Negative values must be short, the signed type chosen here; several pairs sit one apart,
        /// such as -173 and -174.
        /// </summary>
        internal const short addressPosition = -173;
        internal const short activeWrapper = -174;
        internal const short activeSyncObject = -156;
        internal const short previousValues = -157;
        internal const short handlerLength = -39;
        internal const short outputCache = -110;
        internal const short nextColor = 2;
        internal const int optionsList = 2;
        internal const int windowCache = 1;
        internal const int queryCollection = 38;
        /// <summary>
        /// 65535 exceeds short.MaxValue (32767), so previousLog, parentUri and currentTimer are int
        /// constants; assigning one to a short needs an explicit cast.
        /// </summary>
        internal const int previousLog = 65535;
        internal const int parentUri = 65535;
        internal const short sessionLength = -169;
        internal const short keywordsMap = -168;
        internal const short childHandler = -161;
        internal const short rootLine = -160;
        internal const short generatorCount = -159;
        internal const int currentTimer = 65535;
        internal const short namesLength = -163;
        internal const short containerInstance = -164;
        internal const short filterHeader = 1;
        internal const short rootCancel = -162;
        internal const int parentFont = 0;
        internal const int cancelPosition = 1;
        internal const int childName = 2;
        internal const int messageAvailable = 8;
        internal const int activeOptions = 1;
        /// <summary>
        /// Written in hex but equal to 4; several constants share small values (1, 2, 0), so
        /// equality with a value does not identify which constant produced it.
        /// </summary>
        internal const int childOutput = 0x04;
        internal const int managerID = 2;
        internal const int sessionPosition = 0x10;
        internal const short categoryToken = -175;
        internal const short lockSet = -177;
        internal const short urlMap = -109;
        internal const short parentMessage = -111;
        internal const short outputInitialized = 6;
        internal const short userDataLength = -112;
        internal const int variableAvailable = 31;
        internal const int windowID = 3;
        internal const int managerPosition = 7;
        internal const int nextVersion = 5;
        internal const int parentCategory = 0;
        internal const int userDataList = 1;
        internal const int activeFilter = 2;
        internal const int logCache = 0;
        internal const int sessionEnabled = 7;
        /// <summary>
        /// Last constant, a short -171, which sits between categoryToken (-175) and the -169 of
        /// sessionLength.
        /// </summary>
        internal const short nameAvailable = -171;
    }
}
