// Stand-in for the native SmartZone ICR recognition engine (a Windows DLL that cannot be had here).
// It keeps the entry points that the managed face in 232 calls, under the class name that face uses,
// and no more. Plain: it recognises nothing - an analysed field has no text lines - and every call
// answers success (0). Workspaces get handles of their own. No unlock key is valid here: the
// solution key and the OEM licence key are refused with the engine's invalid-licence code, so the
// engine stays locked, in the evaluation mode the face sets at start.
using System;
using System.Drawing;

namespace Drarivan.SmartZoneICRSdk
{
	public class WorkerImports
	{
		private static long _lastHandle;

		private static IntPtr NewHandle() => new IntPtr(System.Threading.Interlocked.Increment(ref _lastHandle));

		public delegate bool DesignRunProc(IntPtr pWorker);
		public static int WorkerSetSolutionName(object a0, object a1) { return default; }
		/// <summary>The engine's invalid-licence result (ErrorFactory maps 20011 to InvalidLicenseException).</summary>
		private const int INVALID_LICENSE = 20011;

		public static int WorkerSetSolutionKey(object a0, object a1, object a2, object a3, object a4) { return INVALID_LICENSE; }
		public static int WorkerSetOEMLicenseKey(object a0, object a1) { return INVALID_LICENSE; }
		public static int WorkerAnalyzeBitmap(object a0, object a1, object a2) { return default; }
		public static int WorkerAnalyzeHdib(object a0, object a1, object a2) { return default; }
		public static int WorkerGetTextLineCount(object a0, out int a1) { a1 = default; return default; }
		public static int WorkerGetCharacterCount(object a0, object a1, out int a2) { a2 = default; return default; }
		public static int WorkerGetCharacter(object a0, object a1, object a2, out string a3, out int a4, out Rectangle a5, out int a6) { a3 = default; a4 = default; a5 = default; a6 = default; return default; }
		public static void LoadWorkerLibrary(object a0) {  }
		public static int WorkerInitialize(out IntPtr a0, object a1, object a2, object a3, object a4) { a0 = NewHandle(); return default; }
		public static int WorkerInitializeSmartZone(object a0, out IntPtr a1) { a1 = NewHandle(); return default; }
		public static int WorkerSetRunTime(object a0, object a1) { return default; }
		public static int WorkerInitialize2(object a0, out IntPtr a1) { a1 = NewHandle(); return default; }
		public static int WorkerSetEvalMode(object a0, object a1) { return default; }
		public static int WorkerDestroySmartZone(object a0) { return default; }
		public static int WorkerDestroyWorkspace(object a0) { return default; }
		public static void UnloadWorkerDll() {  }
		public static int WorkerGetDebug(object a0, out int a1) { a1 = default; return default; }
		public static int WorkerSetDebug(object a0, object a1) { return default; }
		public static int WorkerGetDebugLogFile(object a0, out string a1) { a1 = default; return default; }
		public static int WorkerSetDebugLogFile(object a0, object a1) { return default; }
		public static int WorkerGetErrorLevel(object a0, out int a1) { a1 = default; return default; }
		public static int WorkerSetErrorLevel(object a0, object a1) { return default; }
		public static int WorkerReadFromStream(object a0, object a1) { return default; }
		public static int WorkerWriteToStream(object a0, out string a1) { a1 = default; return default; }
	}
}
