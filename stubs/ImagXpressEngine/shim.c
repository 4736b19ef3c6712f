/* Native entry points of the ImagXpress engine stand-in (see ImagXpressEngine.cs): each one jumps
   to the managed function registered for it with shim_set. x86-64 only. */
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
__attribute__((visibility("hidden"))) void* fp_IX_WrkrInit;
__attribute__((naked)) void IX_WrkrInit(void) { __asm__ volatile("jmp *fp_IX_WrkrInit(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_WrkrDelete;
__attribute__((naked)) void IX_WrkrDelete(void) { __asm__ volatile("jmp *fp_IX_WrkrDelete(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_FreeWorkspace;
__attribute__((naked)) void IX_FreeWorkspace(void) { __asm__ volatile("jmp *fp_IX_FreeWorkspace(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_SetSolutionName;
__attribute__((naked)) void IX_SetSolutionName(void) { __asm__ volatile("jmp *fp_IX_SetSolutionName(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_SetSolutionKey;
__attribute__((naked)) void IX_SetSolutionKey(void) { __asm__ volatile("jmp *fp_IX_SetSolutionKey(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_SetOEMLicenseKey;
__attribute__((naked)) void IX_SetOEMLicenseKey(void) { __asm__ volatile("jmp *fp_IX_SetOEMLicenseKey(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_CreateImageBuffer;
__attribute__((naked)) void IX_CreateImageBuffer(void) { __asm__ volatile("jmp *fp_IX_CreateImageBuffer(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_RegisterImageBufferEventDelegate;
__attribute__((naked)) void IX_RegisterImageBufferEventDelegate(void) { __asm__ volatile("jmp *fp_IX_RegisterImageBufferEventDelegate(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_RegisterImageBufferChangedDelegate;
__attribute__((naked)) void IX_RegisterImageBufferChangedDelegate(void) { __asm__ volatile("jmp *fp_IX_RegisterImageBufferChangedDelegate(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_ReleaseImageBufferDelegates;
__attribute__((naked)) void IX_ReleaseImageBufferDelegates(void) { __asm__ volatile("jmp *fp_IX_ReleaseImageBufferDelegates(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_DeleteImageBuffer;
__attribute__((naked)) void IX_DeleteImageBuffer(void) { __asm__ volatile("jmp *fp_IX_DeleteImageBuffer(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_DisposeImageBuffer;
__attribute__((naked)) void IX_DisposeImageBuffer(void) { __asm__ volatile("jmp *fp_IX_DisposeImageBuffer(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_LoadFile;
__attribute__((naked)) void IX_LoadFile(void) { __asm__ volatile("jmp *fp_IX_LoadFile(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_LoadFileWithOptions;
__attribute__((naked)) void IX_LoadFileWithOptions(void) { __asm__ volatile("jmp *fp_IX_LoadFileWithOptions(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_QueryFile;
__attribute__((naked)) void IX_QueryFile(void) { __asm__ volatile("jmp *fp_IX_QueryFile(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_GetImageDescription;
__attribute__((naked)) void IX_GetImageDescription(void) { __asm__ volatile("jmp *fp_IX_GetImageDescription(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_NumPages;
__attribute__((naked)) void IX_NumPages(void) { __asm__ volatile("jmp *fp_IX_NumPages(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_GetPages;
__attribute__((naked)) void IX_GetPages(void) { __asm__ volatile("jmp *fp_IX_GetPages(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_SaveFile;
__attribute__((naked)) void IX_SaveFile(void) { __asm__ volatile("jmp *fp_IX_SaveFile(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_SaveFileWithOptions;
__attribute__((naked)) void IX_SaveFileWithOptions(void) { __asm__ volatile("jmp *fp_IX_SaveFileWithOptions(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_DeleteAllTags;
__attribute__((naked)) void IX_DeleteAllTags(void) { __asm__ volatile("jmp *fp_IX_DeleteAllTags(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_FirstTag;
__attribute__((naked)) void IX_FirstTag(void) { __asm__ volatile("jmp *fp_IX_FirstTag(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_GetDib;
__attribute__((naked)) void IX_GetDib(void) { __asm__ volatile("jmp *fp_IX_GetDib(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_InsertPages;
__attribute__((naked)) void IX_InsertPages(void) { __asm__ volatile("jmp *fp_IX_InsertPages(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_DeletePage;
__attribute__((naked)) void IX_DeletePage(void) { __asm__ volatile("jmp *fp_IX_DeletePage(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_DeletePages;
__attribute__((naked)) void IX_DeletePages(void) { __asm__ volatile("jmp *fp_IX_DeletePages(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_CompactFile;
__attribute__((naked)) void IX_CompactFile(void) { __asm__ volatile("jmp *fp_IX_CompactFile(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_ProcessorInit;
__attribute__((naked)) void IX_ProcessorInit(void) { __asm__ volatile("jmp *fp_IX_ProcessorInit(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_RegisterProcessorEventDelegate;
__attribute__((naked)) void IX_RegisterProcessorEventDelegate(void) { __asm__ volatile("jmp *fp_IX_RegisterProcessorEventDelegate(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_ReleaseProcessorEventDelegate;
__attribute__((naked)) void IX_ReleaseProcessorEventDelegate(void) { __asm__ volatile("jmp *fp_IX_ReleaseProcessorEventDelegate(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_ProcessorDelete;
__attribute__((naked)) void IX_ProcessorDelete(void) { __asm__ volatile("jmp *fp_IX_ProcessorDelete(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_GlobalFree;
__attribute__((naked)) void GlobalFree(void) { __asm__ volatile("jmp *fp_GlobalFree(%rip)"); }
__attribute__((visibility("hidden"))) void* fp_IX_CreateImage;
__attribute__((naked)) void IX_CreateImage(void) { __asm__ volatile("jmp *fp_IX_CreateImage(%rip)"); }

int shim_set(const char* name, void* function)
{
    if (!strcmp(name, "GetNativeSystemInfo")) { fp_GetNativeSystemInfo = function; return 1; }
    if (!strcmp(name, "LoadLibrary")) { fp_LoadLibrary = function; return 1; }
    if (!strcmp(name, "LoadLibraryA")) { fp_LoadLibraryA = function; return 1; }
    if (!strcmp(name, "FreeLibrary")) { fp_FreeLibrary = function; return 1; }
    if (!strcmp(name, "WorkerCanDestroy")) { fp_WorkerCanDestroy = function; return 1; }
    if (!strcmp(name, "IX_WrkrInit")) { fp_IX_WrkrInit = function; return 1; }
    if (!strcmp(name, "IX_WrkrDelete")) { fp_IX_WrkrDelete = function; return 1; }
    if (!strcmp(name, "IX_FreeWorkspace")) { fp_IX_FreeWorkspace = function; return 1; }
    if (!strcmp(name, "IX_SetSolutionName")) { fp_IX_SetSolutionName = function; return 1; }
    if (!strcmp(name, "IX_SetSolutionKey")) { fp_IX_SetSolutionKey = function; return 1; }
    if (!strcmp(name, "IX_SetOEMLicenseKey")) { fp_IX_SetOEMLicenseKey = function; return 1; }
    if (!strcmp(name, "IX_CreateImageBuffer")) { fp_IX_CreateImageBuffer = function; return 1; }
    if (!strcmp(name, "IX_RegisterImageBufferEventDelegate")) { fp_IX_RegisterImageBufferEventDelegate = function; return 1; }
    if (!strcmp(name, "IX_RegisterImageBufferChangedDelegate")) { fp_IX_RegisterImageBufferChangedDelegate = function; return 1; }
    if (!strcmp(name, "IX_ReleaseImageBufferDelegates")) { fp_IX_ReleaseImageBufferDelegates = function; return 1; }
    if (!strcmp(name, "IX_DeleteImageBuffer")) { fp_IX_DeleteImageBuffer = function; return 1; }
    if (!strcmp(name, "IX_DisposeImageBuffer")) { fp_IX_DisposeImageBuffer = function; return 1; }
    if (!strcmp(name, "IX_LoadFile")) { fp_IX_LoadFile = function; return 1; }
    if (!strcmp(name, "IX_LoadFileWithOptions")) { fp_IX_LoadFileWithOptions = function; return 1; }
    if (!strcmp(name, "IX_QueryFile")) { fp_IX_QueryFile = function; return 1; }
    if (!strcmp(name, "IX_GetImageDescription")) { fp_IX_GetImageDescription = function; return 1; }
    if (!strcmp(name, "IX_NumPages")) { fp_IX_NumPages = function; return 1; }
    if (!strcmp(name, "IX_GetPages")) { fp_IX_GetPages = function; return 1; }
    if (!strcmp(name, "IX_SaveFile")) { fp_IX_SaveFile = function; return 1; }
    if (!strcmp(name, "IX_SaveFileWithOptions")) { fp_IX_SaveFileWithOptions = function; return 1; }
    if (!strcmp(name, "IX_DeleteAllTags")) { fp_IX_DeleteAllTags = function; return 1; }
    if (!strcmp(name, "IX_FirstTag")) { fp_IX_FirstTag = function; return 1; }
    if (!strcmp(name, "IX_GetDib")) { fp_IX_GetDib = function; return 1; }
    if (!strcmp(name, "GlobalFree")) { fp_GlobalFree = function; return 1; }
    if (!strcmp(name, "IX_CreateImage")) { fp_IX_CreateImage = function; return 1; }
    if (!strcmp(name, "IX_InsertPages")) { fp_IX_InsertPages = function; return 1; }
    if (!strcmp(name, "IX_DeletePage")) { fp_IX_DeletePage = function; return 1; }
    if (!strcmp(name, "IX_DeletePages")) { fp_IX_DeletePages = function; return 1; }
    if (!strcmp(name, "IX_CompactFile")) { fp_IX_CompactFile = function; return 1; }
    if (!strcmp(name, "IX_ProcessorInit")) { fp_IX_ProcessorInit = function; return 1; }
    if (!strcmp(name, "IX_RegisterProcessorEventDelegate")) { fp_IX_RegisterProcessorEventDelegate = function; return 1; }
    if (!strcmp(name, "IX_ReleaseProcessorEventDelegate")) { fp_IX_ReleaseProcessorEventDelegate = function; return 1; }
    if (!strcmp(name, "IX_ProcessorDelete")) { fp_IX_ProcessorDelete = function; return 1; }
    return 0;
}
