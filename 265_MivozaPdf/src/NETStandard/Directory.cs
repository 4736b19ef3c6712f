/*
 * Declares an interface and an enum. In the interface, most parameterless methods return int,
 * long, double, byte or short, and most one-argument void methods take an int, long, double or
 * byte. It also has a method that takes a byte buffer with an offset and count, ExtractDomain
 * mapping int to int, two parameterless void calls and two read-only int properties.
 */
using System.IO;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal interface Directory
	{
		int UnregisterXmlFile();

		int DisposeIcon();

		long FreeFunction();

		long ResolveCommand();

		double CopyDevice();

		double SplitBitmap();

		byte ViewBookmark();

		byte DeployMenu();

		short PublishView();

		int ExtractDomain(int value);

		void FindDisk(int value);

		void RegisterView(int value);

		void CloseAssistant(int value);

		void GenerateToolbox(long value);

		void PrintTextFile(double value);

		void AllocateServer(double value);

		void UpdateAssembly();

		void InsertMemory();

		int CloneDeployment();

		void CheckNetwork(int value);

		byte QuoteDialog();

		void UnregisterOutline(byte[] buffer, int offset, int count);

		void CheckProcess(byte value);

		int ClearMenu { get; }

		int AddSymbol { get; }
	}

	/// <summary>
	/// Members are numbered implicitly from 0 to 23, giving 24 values.
	/// </summary>
	internal enum DirectoryService
	{
		captionHandle,
		lastColor,
		filterSet,
		userDataCollection,
		line,
		childWindow,
		lineDisposed,
		syncObjectMap,
		childFilter,
		windowSet,
		firstFilter,
		currentCategory,
		filterLength,
		firstManager,
		idList,
		previousLock,
		generatorID,
		nextUserData,
		childCaption,
		captionInstance,
		addressList,
		nodeMap,
		pathAvailable,
		childCancel
	}
}
