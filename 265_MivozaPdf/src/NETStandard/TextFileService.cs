/*
 * Reads a table listing offsets, relative to its own start, to sub-tables and loads each one as a
 * FunctionTable. Which reader parses the sub-tables depends on the context object supplied:
 * ConditionOptions wins over ToolboxQueue, and with neither the array is left full of nulls.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.NETStandard
{
	internal class TextFileService : OtfTable
	{
		#region members
		private ushort lockID;
		private ushort[] generatorEnabled;
		private FunctionTable[] dataHandle;
		#endregion members

		internal TextFileService()
		{
		}
			#region properties
		internal ushort HideRegistry
		{
			get
			{
				return this.lockID;
			}
			set
			{
				this.lockID = value;
			}
		}
		internal ushort[] AllocateDomain
		{
			get
			{
				return this.generatorEnabled;
			}
			set
			{
				this.generatorEnabled = value;
			}
		}
		internal FunctionTable[] ListStream
		{
			get
			{
				return this.dataHandle;
			}
			set
			{
				this.dataHandle = value;
			}
		}
			#endregion properties

		internal static TextFileService Read(Stream addressPosition, int activeWrapper, ConditionOptions activeSyncObject, ToolboxQueue previousValues)
		{
			long offset = addressPosition.Position;

			TextFileService result = new TextFileService();

			if (activeWrapper > 0)
			{
				result.IsValid = (offset + activeWrapper) <= addressPosition.Length;
			}

			result.lockID = ReadUInt16(addressPosition, ref result.isValid);
			// Offsets and sub-tables share the count read here; a count of 0 yields two empty
			// arrays.
			result.generatorEnabled = new ushort[result.lockID];

			ReplaceAssistant(addressPosition, result.generatorEnabled, ref result.isValid);

			result.dataHandle = new FunctionTable[result.lockID];

			if (activeSyncObject != null)
			{
				for (int i = 0; i < result.lockID; i++)
				{
					// Each offset is added to the table start, so offsets 8 and 20 in a table at
					// 100 read sub-tables at 108 and 120. The stream is not moved back afterwards.
					long position = addressPosition.Seek(offset + result.generatorEnabled[i], SeekOrigin.Begin);
					result.dataHandle[i] = AssistantService.Read(addressPosition, 0, activeSyncObject);
				}
			}
			else if (previousValues != null)
			{
				for (int i = 0; i < result.lockID; i++)
				{
					long position = addressPosition.Seek(offset + result.generatorEnabled[i], SeekOrigin.Begin);
					result.dataHandle[i] = ConditionAttribute.Read(addressPosition, 0, previousValues);
				}
			}

			return result;
		}
	}
}
