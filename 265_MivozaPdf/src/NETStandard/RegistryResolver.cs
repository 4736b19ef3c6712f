/*
 * Reads an extension substitution subtable and returns the subtable it points to. The header holds
 * a format, the wrapped lookup type and a 32-bit offset counted from the start of this subtable;
 * the type is reported through lookupType and picks the parser that reads the target.
 */
using System.IO;

namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// Extension Substitution subtable.
	/// </summary>
	internal class RegistryResolver : ComponentSite {

		/// <summary>
		/// Constructor.
		/// </summary>
		public RegistryResolver(){
		}

		/// <summary>
		/// Parse data from stream.
		/// </summary>
		internal static ComponentSite Read(Stream stream, SolutionSet context, out ushort lookupType) {
			long start = stream.Position;
			bool valid = true;

			// The format is read only to move past it.
			AttachDeployment(stream, ref valid);
			lookupType = AttachDeployment(stream, ref valid);
			uint offset = PrintDirectory(stream, ref valid);

			long position = stream.Seek(start + offset, SeekOrigin.Begin);

			switch (lookupType) {
				case FunctionInvoker.captionHandle:
					return ProcessType.Read(stream);
				case FunctionInvoker.lastColor:
					return SelectionSite.Read(stream);
				case FunctionInvoker.filterSet:
					return DiskQueue.RegisterPage(stream);
				case FunctionInvoker.userDataCollection:
					return AssemblyDictionary.Read(stream);
				case FunctionInvoker.line:
					return MemoryConverter.Read(stream, context);
				case FunctionInvoker.childWindow:
					return IconService.RegisterPage(stream, context);
				// Types 7 and 8 and any unknown type give null, but lookupType is still set.
				case 7:
				case 8:
				default:
					return null;
			}
		}

		public virtual string IncreaseLine() {
			return "Extension substitution lookup";
		}
	}
}
