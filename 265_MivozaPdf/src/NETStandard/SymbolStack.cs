/*
 * Declares an interface of int methods taking one, two or three ints, a void method with two ints
 * and a parameterless void method. It also has methods that take and return TemplateSet, a
 * DisposeTextFile returning FileDictionary, and six read-only int properties.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal interface SymbolStack
	{
		int JoinFunction(int value);

		int DeleteCommand(int value);

		int ListXmlFile(int value);

		int FormatStream(int value);

		int CleanPackage(int value);

		int AddAssistant(int value);

		int BatchBuildDeployment(int first, int second, int third);

		int ReplaceOutline(int first, int second, int third);

		int IncreaseServer(int first, int second);

		int DisposeActivator(int first, int second);

		void PrintNetwork(int first, int second);

		void PrintMenuItem();

		TemplateSet ViewStore(TemplateSet template);

		int ExitEditor(int first, int second);

		int ClearEmulator(int first, int second);

		int SortPage(int value);

		int PublishMemory(int value);

		/// <summary>
		/// ReplaceDisk is overloaded; this form maps a TemplateSet, while the next takes nothing
		/// and returns int.
		/// </summary>
		TemplateSet ReplaceDisk(TemplateSet template);

		int ReplaceDisk();

		FileDictionary DisposeTextFile(int first, int second);

		int ReduceRegistry { get; }

		int LoadDockingPane { get; }

		int ShowProcess { get; }

		int CleanRegistry { get; }

		int CloneDisk { get; }

		int RemoveMenu { get; }
	}
}
