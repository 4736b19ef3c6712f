/*
 * Enum of twenty-four members numbered 0 through 23 with no gaps. With no access modifier, it is
 * internal.
 */
namespace Mivoza.Pdf.Render.NETStandard
{
    enum StreamOptions
    {
        addressPosition = 0,
        activeWrapper = 1,
        activeSyncObject = 2,
        previousValues = 3,
        /// <summary>
        /// The first four names and values match ActivatorInfo, and the first five match
        /// SymbolStream.
        /// </summary>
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
    }
}
