/* Native entry points of the BarcodeXpress engine stand-in (see BarcodeXpressEngine.cs): each one
   jumps to the managed function registered for it with shim_set. x86-64 only. */
#include <string.h>

__attribute__((visibility("hidden"))) void* fp_GetNativeSystemInfo;
__attribute__((naked)) void GetNativeSystemInfo(void) { __asm__ volatile("jmp *fp_GetNativeSystemInfo(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_LoadLibrary;
__attribute__((naked)) void LoadLibrary(void) { __asm__ volatile("jmp *fp_LoadLibrary(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_LoadLibraryA;
__attribute__((naked)) void LoadLibraryA(void) { __asm__ volatile("jmp *fp_LoadLibraryA(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_FreeLibrary;
__attribute__((naked)) void FreeLibrary(void) { __asm__ volatile("jmp *fp_FreeLibrary(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerCanDestroy;
__attribute__((naked)) void WorkerCanDestroy(void) { __asm__ volatile("jmp *fp_WorkerCanDestroy(%rip)"); }
__attribute__((visibility("hidden"))) void* fp__WorkerCanDestroy;
__attribute__((naked)) void _WorkerCanDestroy(void) { __asm__ volatile("jmp *fp__WorkerCanDestroy(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerInitialize;
__attribute__((naked)) void WorkerInitialize(void) { __asm__ volatile("jmp *fp_WorkerInitialize(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerInitializeBarcode;
__attribute__((naked)) void WorkerInitializeBarcode(void) { __asm__ volatile("jmp *fp_WorkerInitializeBarcode(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerSetEvalMode;
__attribute__((naked)) void WorkerSetEvalMode(void) { __asm__ volatile("jmp *fp_WorkerSetEvalMode(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetEvalMode;
__attribute__((naked)) void WorkerGetEvalMode(void) { __asm__ volatile("jmp *fp_WorkerGetEvalMode(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerSetSolutionName;
__attribute__((naked)) void WorkerSetSolutionName(void) { __asm__ volatile("jmp *fp_WorkerSetSolutionName(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerSetSolutionKey;
__attribute__((naked)) void WorkerSetSolutionKey(void) { __asm__ volatile("jmp *fp_WorkerSetSolutionKey(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerSetOEMLicenseKey;
__attribute__((naked)) void WorkerSetOEMLicenseKey(void) { __asm__ volatile("jmp *fp_WorkerSetOEMLicenseKey(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerAnalyzeBarcode;
__attribute__((naked)) void WorkerAnalyzeBarcode(void) { __asm__ volatile("jmp *fp_WorkerAnalyzeBarcode(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerDestroyBarcode;
__attribute__((naked)) void WorkerDestroyBarcode(void) { __asm__ volatile("jmp *fp_WorkerDestroyBarcode(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerDestroyWorkspace;
__attribute__((naked)) void WorkerDestroyWorkspace(void) { __asm__ volatile("jmp *fp_WorkerDestroyWorkspace(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerSetMaximumBarcodes;
__attribute__((naked)) void WorkerSetMaximumBarcodes(void) { __asm__ volatile("jmp *fp_WorkerSetMaximumBarcodes(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerSetCode39StartStopPatternsAreMandatory;
__attribute__((naked)) void WorkerSetCode39StartStopPatternsAreMandatory(void) { __asm__ volatile("jmp *fp_WorkerSetCode39StartStopPatternsAreMandatory(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerSetBarcodeTypes;
__attribute__((naked)) void WorkerSetBarcodeTypes(void) { __asm__ volatile("jmp *fp_WorkerSetBarcodeTypes(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResult2DColumns;
__attribute__((naked)) void WorkerGetResult2DColumns(void) { __asm__ volatile("jmp *fp_WorkerGetResult2DColumns(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResult2DColumnsDetected;
__attribute__((naked)) void WorkerGetResult2DColumnsDetected(void) { __asm__ volatile("jmp *fp_WorkerGetResult2DColumnsDetected(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResult2DErrorCorrectionLevel;
__attribute__((naked)) void WorkerGetResult2DErrorCorrectionLevel(void) { __asm__ volatile("jmp *fp_WorkerGetResult2DErrorCorrectionLevel(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResult2DRows;
__attribute__((naked)) void WorkerGetResult2DRows(void) { __asm__ volatile("jmp *fp_WorkerGetResult2DRows(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResult2DRowsDetected;
__attribute__((naked)) void WorkerGetResult2DRowsDetected(void) { __asm__ volatile("jmp *fp_WorkerGetResult2DRowsDetected(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultArea;
__attribute__((naked)) void WorkerGetResultArea(void) { __asm__ volatile("jmp *fp_WorkerGetResultArea(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultConfidence;
__attribute__((naked)) void WorkerGetResultConfidence(void) { __asm__ volatile("jmp *fp_WorkerGetResultConfidence(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultData;
__attribute__((naked)) void WorkerGetResultData(void) { __asm__ volatile("jmp *fp_WorkerGetResultData(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultDataAsByte;
__attribute__((naked)) void WorkerGetResultDataAsByte(void) { __asm__ volatile("jmp *fp_WorkerGetResultDataAsByte(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultLength;
__attribute__((naked)) void WorkerGetResultLength(void) { __asm__ volatile("jmp *fp_WorkerGetResultLength(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultModeTransition;
__attribute__((naked)) void WorkerGetResultModeTransition(void) { __asm__ volatile("jmp *fp_WorkerGetResultModeTransition(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultModeTransitionLength;
__attribute__((naked)) void WorkerGetResultModeTransitionLength(void) { __asm__ volatile("jmp *fp_WorkerGetResultModeTransitionLength(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultName;
__attribute__((naked)) void WorkerGetResultName(void) { __asm__ volatile("jmp *fp_WorkerGetResultName(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultNumberCheckSumChars;
__attribute__((naked)) void WorkerGetResultNumberCheckSumChars(void) { __asm__ volatile("jmp *fp_WorkerGetResultNumberCheckSumChars(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultPoint1;
__attribute__((naked)) void WorkerGetResultPoint1(void) { __asm__ volatile("jmp *fp_WorkerGetResultPoint1(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultPoint2;
__attribute__((naked)) void WorkerGetResultPoint2(void) { __asm__ volatile("jmp *fp_WorkerGetResultPoint2(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultPoint3;
__attribute__((naked)) void WorkerGetResultPoint3(void) { __asm__ volatile("jmp *fp_WorkerGetResultPoint3(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultPoint4;
__attribute__((naked)) void WorkerGetResultPoint4(void) { __asm__ volatile("jmp *fp_WorkerGetResultPoint4(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultSkew;
__attribute__((naked)) void WorkerGetResultSkew(void) { __asm__ volatile("jmp *fp_WorkerGetResultSkew(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultType;
__attribute__((naked)) void WorkerGetResultType(void) { __asm__ volatile("jmp *fp_WorkerGetResultType(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultValidCheckSum;
__attribute__((naked)) void WorkerGetResultValidCheckSum(void) { __asm__ volatile("jmp *fp_WorkerGetResultValidCheckSum(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_WorkerGetResultValue;
__attribute__((naked)) void WorkerGetResultValue(void) { __asm__ volatile("jmp *fp_WorkerGetResultValue(%rip)"); }

int shim_set(const char* name, void* function)
{
    if (!strcmp(name, "GetNativeSystemInfo")) { fp_GetNativeSystemInfo = function; return 1; }
    if (!strcmp(name, "LoadLibrary")) { fp_LoadLibrary = function; return 1; }
    if (!strcmp(name, "LoadLibraryA")) { fp_LoadLibraryA = function; return 1; }
    if (!strcmp(name, "FreeLibrary")) { fp_FreeLibrary = function; return 1; }
    if (!strcmp(name, "WorkerCanDestroy")) { fp_WorkerCanDestroy = function; return 1; }
    if (!strcmp(name, "_WorkerCanDestroy")) { fp__WorkerCanDestroy = function; return 1; }
    if (!strcmp(name, "WorkerInitialize")) { fp_WorkerInitialize = function; return 1; }
    if (!strcmp(name, "WorkerInitializeBarcode")) { fp_WorkerInitializeBarcode = function; return 1; }
    if (!strcmp(name, "WorkerSetEvalMode")) { fp_WorkerSetEvalMode = function; return 1; }
    if (!strcmp(name, "WorkerGetEvalMode")) { fp_WorkerGetEvalMode = function; return 1; }
    if (!strcmp(name, "WorkerSetSolutionName")) { fp_WorkerSetSolutionName = function; return 1; }
    if (!strcmp(name, "WorkerSetSolutionKey")) { fp_WorkerSetSolutionKey = function; return 1; }
    if (!strcmp(name, "WorkerSetOEMLicenseKey")) { fp_WorkerSetOEMLicenseKey = function; return 1; }
    if (!strcmp(name, "WorkerAnalyzeBarcode")) { fp_WorkerAnalyzeBarcode = function; return 1; }
    if (!strcmp(name, "WorkerDestroyBarcode")) { fp_WorkerDestroyBarcode = function; return 1; }
    if (!strcmp(name, "WorkerDestroyWorkspace")) { fp_WorkerDestroyWorkspace = function; return 1; }
    if (!strcmp(name, "WorkerSetMaximumBarcodes")) { fp_WorkerSetMaximumBarcodes = function; return 1; }
    if (!strcmp(name, "WorkerSetCode39StartStopPatternsAreMandatory")) { fp_WorkerSetCode39StartStopPatternsAreMandatory = function; return 1; }
    if (!strcmp(name, "WorkerSetBarcodeTypes")) { fp_WorkerSetBarcodeTypes = function; return 1; }
    if (!strcmp(name, "WorkerGetResult2DColumns")) { fp_WorkerGetResult2DColumns = function; return 1; }
    if (!strcmp(name, "WorkerGetResult2DColumnsDetected")) { fp_WorkerGetResult2DColumnsDetected = function; return 1; }
    if (!strcmp(name, "WorkerGetResult2DErrorCorrectionLevel")) { fp_WorkerGetResult2DErrorCorrectionLevel = function; return 1; }
    if (!strcmp(name, "WorkerGetResult2DRows")) { fp_WorkerGetResult2DRows = function; return 1; }
    if (!strcmp(name, "WorkerGetResult2DRowsDetected")) { fp_WorkerGetResult2DRowsDetected = function; return 1; }
    if (!strcmp(name, "WorkerGetResultArea")) { fp_WorkerGetResultArea = function; return 1; }
    if (!strcmp(name, "WorkerGetResultConfidence")) { fp_WorkerGetResultConfidence = function; return 1; }
    if (!strcmp(name, "WorkerGetResultData")) { fp_WorkerGetResultData = function; return 1; }
    if (!strcmp(name, "WorkerGetResultDataAsByte")) { fp_WorkerGetResultDataAsByte = function; return 1; }
    if (!strcmp(name, "WorkerGetResultLength")) { fp_WorkerGetResultLength = function; return 1; }
    if (!strcmp(name, "WorkerGetResultModeTransition")) { fp_WorkerGetResultModeTransition = function; return 1; }
    if (!strcmp(name, "WorkerGetResultModeTransitionLength")) { fp_WorkerGetResultModeTransitionLength = function; return 1; }
    if (!strcmp(name, "WorkerGetResultName")) { fp_WorkerGetResultName = function; return 1; }
    if (!strcmp(name, "WorkerGetResultNumberCheckSumChars")) { fp_WorkerGetResultNumberCheckSumChars = function; return 1; }
    if (!strcmp(name, "WorkerGetResultPoint1")) { fp_WorkerGetResultPoint1 = function; return 1; }
    if (!strcmp(name, "WorkerGetResultPoint2")) { fp_WorkerGetResultPoint2 = function; return 1; }
    if (!strcmp(name, "WorkerGetResultPoint3")) { fp_WorkerGetResultPoint3 = function; return 1; }
    if (!strcmp(name, "WorkerGetResultPoint4")) { fp_WorkerGetResultPoint4 = function; return 1; }
    if (!strcmp(name, "WorkerGetResultSkew")) { fp_WorkerGetResultSkew = function; return 1; }
    if (!strcmp(name, "WorkerGetResultType")) { fp_WorkerGetResultType = function; return 1; }
    if (!strcmp(name, "WorkerGetResultValidCheckSum")) { fp_WorkerGetResultValidCheckSum = function; return 1; }
    if (!strcmp(name, "WorkerGetResultValue")) { fp_WorkerGetResultValue = function; return 1; }
    return 0;
}
