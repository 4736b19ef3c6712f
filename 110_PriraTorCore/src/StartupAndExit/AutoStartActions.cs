namespace PriraTor.Core.StartupAndExit;

public enum AutoStartActions {
    /// <summary>
    /// Zero is the default, so an unset action does nothing.
    /// </summary>
    None = 0,
    ShowScanTab = 1,
    RunImportFolder = 2,
    RunUpload = 3,
    RunRoute = 4,
    RunJobButton = 5,
    RunTests = 6,

    // Names the desktop client (210) uses: aliases of the states they name.
    Import = RunImportFolder,
    JobButton = RunJobButton,
    Route = RunRoute,
    RunImportFolderJob = RunImportFolder,
    ScanBatch = ShowScanTab,
    ShowScanForm = ShowScanTab,
    Test = RunTests,
    Upload = RunUpload,
    NoAction = None,
    LaunchJobButton = RunJobButton,
}
