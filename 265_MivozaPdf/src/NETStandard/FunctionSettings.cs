/*
 * Declares an interface of int-to-int methods, two int methods with two arguments, a void method
 * with two ints and a parameterless void method. It also has methods that take and return
 * TemplateSet, methods that take a DriveFactory with an int and return a DriveFactory, and twelve
 * read-only int properties.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal interface FunctionSettings
	{
		int ExtractCommand(int value);

		int BuildToolbox(int value);

		int SplitPath(int first, int second);

		int UpdateIcon(int first, int second);

		int DeployXmlFile(int value);

		int CopyXmlFile(int value);

		int ProcessDockingPane(int value);

		void SelectAssistant(int first, int second);

		void Find();

		TemplateSet ToggleToolbar(TemplateSet template);

		int HideImage(int value);

		int ResolveClient(int value);

		/// <summary>
		/// OrderVector is overloaded; this form maps a TemplateSet, while the next takes nothing
		/// and returns int.
		/// </summary>
		TemplateSet OrderVector(TemplateSet template);

		int OrderVector();

		int InsertStream(int value);

		DriveFactory JoinSymbol(DriveFactory factory, int value);

		DriveFactory DisableDirectory(DriveFactory factory, int value);

		int BuildEditor { get; }

		int AttachReference { get; }

		int SaveQueue { get; }

		int ShowSolution { get; }

		int OpenStub { get; }

		int NavigateOptions { get; }

		int CleanWindow { get; }

		int SelectActivity { get; }

		int EnableBitmap { get; }

		int AllocateTextFile { get; }

		int QuoteSymbol { get; }

		int HideMethod { get; }
	}
}
