/*
 * Declares an interface with a settable long Number and a bool ProcessObject. It pairs
 * AssignObjectNumber and Write each with a NoCheck variant of the same signature.
 */
namespace Mivoza.Pdf.NetStandard
{
	internal interface ProjectScope
	{
		long Number { get; set; }

		bool ProcessObject(object saveContext);

		long AssignObjectNumber(object saveContext, long objectNumber);

		long AssignObjectNumberNoCheck(object saveContext, long objectNumber);

		void Write(object saveContext, long objectNumber);

		void WriteNoCheck(object saveContext, long objectNumber);
	}
}
