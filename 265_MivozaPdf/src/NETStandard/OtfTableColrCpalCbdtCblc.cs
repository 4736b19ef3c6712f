/*
 * Parses a family of binary font tables from a stream into object trees and answers lookups over
 * them. Each Read starts at the stream's current position and reads fields in a fixed order. Most
 * Read methods first flag the node invalid when a nonzero declared length would run past the
 * stream end. AddinProvider builds a tree of MenuItemInvoker records, then ClientQueue sub-ranges,
 * then a DirectoryStack subclass, seeking by absolute offsets between levels. PrintDatabase walks
 * that tree to turn an id into an offset and a second value, which ResourceQueue.ReplaceServer can
 * use to jump into its buffered bytes. ConnectionResolver maps an index plus a delta to a stored
 * uint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
	/// <summary>
	/// Fixed three-field record; Read consumes exactly six bytes from the current position.
	/// </summary>
	internal class RegistryDictionary : OtfTable
	{
		private ushort rootCancel;
		private ushort parentFont;
		private ushort cancelPosition;

		internal RegistryDictionary() { }

		internal ushort DisableActivator
		{
			get { return rootCancel; }
		}

		internal ushort OpenProject
		{
			get { return parentFont; }
		}

		internal ushort HideXmlFile
		{
			get { return cancelPosition; }
		}

		internal static RegistryDictionary Read(Stream addressPosition, uint activeWrapper)
		{
			var node = new RegistryDictionary();

			// A zero length skips the bounds check and leaves IsValid as it was; most readers
			// below use the same pattern.
			if (activeWrapper > 0)
			{
				node.IsValid = (addressPosition.Position + activeWrapper) <= addressPosition.Length;
			}

			node.rootCancel = ReadUInt16(addressPosition, ref node.isValid);
			node.parentFont = ReadUInt16(addressPosition, ref node.isValid);
			node.cancelPosition = ReadUInt16(addressPosition, ref node.isValid);

			return node;
		}
	}

	/// <summary>
	/// Fixed two-field record; Read consumes exactly four bytes.
	/// </summary>
	internal class Disk : OtfTable
	{
		private ushort rootCancel;
		private ushort childName;

		internal Disk() { }

		internal ushort DisableActivator
		{
			get { return rootCancel; }
		}

		internal ushort EnableActivator
		{
			get { return childName; }
		}

		internal static Disk Read(Stream addressPosition, uint activeWrapper)
		{
			var node = new Disk();

			if (activeWrapper > 0)
			{
				node.IsValid = (addressPosition.Position + activeWrapper) <= addressPosition.Length;
			}

			node.rootCancel = ReadUInt16(addressPosition, ref node.isValid);
			node.childName = ReadUInt16(addressPosition, ref node.isValid);

			return node;
		}
	}

	internal partial class ConnectionResolver : OtfTable
	{
		private ushort queryCollection;
		private ushort messageAvailable;
		/// <summary>
		/// Filled from the absolute position tableStart + offset, and indexed in Attach by a
		/// childOutput entry plus a delta.
		/// </summary>
		private uint[] activeOptions;
		/// <summary>
		/// Start indices into activeOptions, one per entry, read immediately after the 12-byte
		/// header.
		/// </summary>
		private ushort[] childOutput;

		internal ConnectionResolver() { tag = 1129333068; }

		internal uint[] FindDomain
		{
			get { return activeOptions; }
		}

		internal static ConnectionResolver Read(Stream addressPosition, uint activeWrapper)
		{
			long nodeOffset = addressPosition.Position;
			var node = new ConnectionResolver();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			node.queryCollection = ReadUInt16(addressPosition, ref node.isValid);
			node.messageAvailable = ReadUInt16(addressPosition, ref node.isValid);

			ushort threadEntries = ReadUInt16(addressPosition, ref node.isValid);
			node.childOutput = new ushort[threadEntries];

			ushort glyphMappingEntries = ReadUInt16(addressPosition, ref node.isValid);
			node.activeOptions = new uint[glyphMappingEntries];

			// This offset is relative to nodeOffset, the table start, not to the current stream
			// position.
			uint glyphMappingsOffset = ReadUInt32(addressPosition, ref node.isValid);

			// Reads straight after the 12-byte header, so it must run before the seek below moves
			// the stream to the uint array.
			ReplaceAssistant(addressPosition, node.childOutput, ref node.isValid);

			long t5 = addressPosition.Seek(nodeOffset + glyphMappingsOffset, SeekOrigin.Begin);

			SearchDialog(addressPosition, node.activeOptions, ref node.isValid);

			return node;
		}

		/// <summary>
		/// Returns activeOptions[childOutput[index] + delta], or 0 when either index falls outside
		/// its array. Example: index 2, delta 1 and childOutput[2] = 10 give activeOptions[11]; if
		/// activeOptions has only 11 entries the result is 0.
		/// </summary>
		internal uint Attach(int addressPosition, int activeWrapper)
		{
			if (addressPosition < 0 || addressPosition >= childOutput.Length)
			{
				return 0;
			}

			int startComplexGlyphMapIndex = childOutput[addressPosition] + activeWrapper;

			if (startComplexGlyphMapIndex < 0 || startComplexGlyphMapIndex >= activeOptions.Length)
			{
				return 0;
			}

			return activeOptions[startComplexGlyphMapIndex];
		}
	}

	/// <summary>
	/// Keeps the whole table as a byte array wrapped in a MemoryStream, so later lookups can seek
	/// anywhere in it regardless of the source stream.
	/// </summary>
	internal class ResourceQueue : OtfTable
	{
		private const int managerID = 4;

		private MemoryStream sessionPosition; //support non sequential stream access

		internal ResourceQueue() { tag = 1128416340; }

		internal static ResourceQueue Read(Stream addressPosition, uint activeWrapper)
		{
			long nodeOffset = addressPosition.Position;
			var node = new ResourceQueue();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			// The buffer is the declared length clamped to the bytes left in the source; a zero
			// length gives an empty buffer.
			long available = Math.Max(0, addressPosition.Length - nodeOffset);
			node.tableData = new byte[Math.Min(activeWrapper, available)];

			int bytesRead = addressPosition.Read(node.tableData, 0, node.tableData.Length);

			//fake random access stream using memorystream
			node.sessionPosition = new MemoryStream(node.tableData);

			return node;
		}

		/// <summary>
		/// Seeks to an offset inside the stored bytes and, by format code, reads an optional
		/// metrics record followed by a length-prefixed byte block. Code 17 reads the five-byte
		/// record, 18 the eight-byte record, and 19 the block alone. Any other code returns null
		/// and leaves both out values null.
		/// </summary>
		internal byte[] ReplaceServer(uint addressPosition, ushort activeWrapper, out XmlFileContext activeSyncObject, out DialogCollection previousValues)
		{
			activeSyncObject = null;
			previousValues = null;

			byte[] frameBuffer = null;

			// A local flag: nothing here changes the table's own IsValid.
			bool isValid = true;
			long j = sessionPosition.Seek(addressPosition, SeekOrigin.Begin);

			switch (activeWrapper)
			{
				case 17:
					activeSyncObject = XmlFileContext.Read(sessionPosition, 0);
					frameBuffer = CreateImageBuffer(ref isValid);
					sessionPosition.Read(frameBuffer, 0, frameBuffer.Length);
					break;

				case 18:
					previousValues = DialogCollection.Read(sessionPosition, 0);
					frameBuffer = CreateImageBuffer(ref isValid);
					int bytesRead = sessionPosition.Read(frameBuffer, 0, frameBuffer.Length);
					break;

				case 19:
					frameBuffer = CreateImageBuffer(ref isValid);
					sessionPosition.Read(frameBuffer, 0, frameBuffer.Length);
					break;
			}

			return frameBuffer;
		}

		/// <summary>
		/// Reads a 32-bit length at the current position and sizes the buffer to it, clamped to the
		/// bytes remaining after that length field. Example: length 500 with 300 bytes left gives a
		/// 300-byte buffer.
		/// </summary>
		private byte[] CreateImageBuffer(ref bool isValid)
		{
			uint dataLength = ReadUInt32(sessionPosition, ref isValid);
			long available = Math.Max(0, sessionPosition.Length - sessionPosition.Position);
			return new byte[Math.Min(dataLength, available)];
		}
	}

	internal class AddinProvider : OtfTable
	{
		private ushort addressPosition;
		private ushort activeWrapper;
		private MenuItemInvoker[] categoryToken;

		internal AddinProvider() { tag = 1128418371; }

		internal static AddinProvider Read(Stream addressPosition, uint activeWrapper)
		{
			long nodeOffset = addressPosition.Position;
			var node = new AddinProvider();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			node.addressPosition = ReadUInt16(addressPosition, ref node.isValid);
			node.activeWrapper = ReadUInt16(addressPosition, ref node.isValid);
			uint numRanges = ReadUInt32(addressPosition, ref node.isValid);

			// Each range record spans 48 bytes (four uints, two 12-byte DeploymentSettings
			// records, two ushorts and four bytes). A count larger than the remaining bytes allow
			// is cut down and the table marked invalid. Example: 100 bytes left allows 2 records.
			long maxRanges = Math.Max(0, addressPosition.Length - addressPosition.Position) / 48;

			if (numRanges > maxRanges)
			{
				node.IsValid = false;
				numRanges = (uint)maxRanges;
			}

			node.categoryToken = new MenuItemInvoker[numRanges];
			long recordsStart = addressPosition.Position;

			for (int i = 0; i < numRanges; i++)
			{
				// Seeks to each record's fixed slot because MenuItemInvoker.Read jumps to its
				// sub-range array and leaves the stream there.
				addressPosition.Seek(recordsStart + (long)i * 48, SeekOrigin.Begin);
				// The table start is passed so each record's offsets resolve against it.
				node.categoryToken[i] = MenuItemInvoker.Read(addressPosition, 0,	(uint)nodeOffset);
			}

			return node;
		}

		/// <summary>
		/// Finds the range containing the id, then the sub-range within it, and returns that
		/// sub-range's header base plus the format-specific delta from ProcessOutline, with the
		/// header's second ushort as the second output. If nothing matches, both outputs stay 0.
		/// Example: base 1000, format 2 with size 100, sub-range start 5 and id 7 give 1000 + 2 ×
		/// 100 = 1200.
		/// </summary>
		internal void PrintDatabase(ushort addressPosition, out uint activeWrapper, out ushort activeSyncObject)
		{
			activeWrapper = 0;
			activeSyncObject = 0;

			for (int i = 0; i < categoryToken.Length; i++)
			{
				// Bounds are inclusive at both ends, and the first match returns, so overlapping
				// records resolve to the earlier one.
				if (categoryToken[i].DisconnectFunction <= addressPosition && addressPosition <= categoryToken[i].CopyFunction)
				{
					ClientQueue[] groups = categoryToken[i].DisableGroup;

					for (int j = 0; j < groups.Length; j++)
					{
						if (groups[j].ToggleSelection <= addressPosition && addressPosition <= groups[j].TestTextFile)
						{
							activeWrapper = groups[j].CloneImage.AttachPage.InsertVector + (uint)groups[j].CloneImage.ProcessOutline(addressPosition, groups[j].ToggleSelection);
							activeSyncObject = groups[j].CloneImage.AttachPage.IncreaseAssistant;
							return;
						}
					}
				}
			}
		}
	}

	internal partial class MenuItemInvoker : OtfTable
	{
		private uint lockSet;
		private uint urlMap;
		private DeploymentSettings parentMessage;
		private DeploymentSettings outputInitialized;
		private ushort userDataLength;
		private ushort variableAvailable;
		private byte windowID;
		private byte managerPosition;
		private byte nextVersion;
		private byte parentCategory;
		/// <summary>
		/// Sub-ranges read from the array at tableStart + offset, one 8-byte entry each.
		/// </summary>
		private ClientQueue[] userDataList;

		internal MenuItemInvoker() { }

		internal ushort DisconnectFunction
		{
			get { return userDataLength; }
		}

		internal ushort CopyFunction
		{
			get { return variableAvailable; }
		}

		internal ClientQueue[] DisableGroup
		{
			get { return userDataList; }
		}

		/// <summary>
		/// activeSyncObject is the owning table's start. The first uint read is an offset from it
		/// to the sub-range array, and the third is that array's entry count.
		/// </summary>
		internal static MenuItemInvoker Read(Stream addressPosition, uint activeWrapper, uint activeSyncObject)
		{
			long nodeOffset = addressPosition.Position;
			var node = new MenuItemInvoker();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			uint nTables = ReadUInt32(addressPosition, ref node.isValid);
			node.lockSet = ReadUInt32(addressPosition, ref node.isValid);
			node.urlMap = ReadUInt32(addressPosition, ref node.isValid);

			// Read only to advance the stream past this field.
			uint stableChunkCount = ReadUInt32(addressPosition, ref node.isValid);

			node.parentMessage = DeploymentSettings.Read(addressPosition, 0);
			node.outputInitialized = DeploymentSettings.Read(addressPosition, 0);

			node.userDataLength = ReadUInt16(addressPosition, ref node.isValid);
			node.variableAvailable = ReadUInt16(addressPosition, ref node.isValid);

			node.windowID = ShowStub(addressPosition, ref node.isValid);
			node.managerPosition = ShowStub(addressPosition, ref node.isValid);
			node.nextVersion = ShowStub(addressPosition, ref node.isValid);
			node.parentCategory = ShowStub(addressPosition, ref node.isValid);

			// Jumps from the record to its sub-range array; all 48 bytes of the record have been
			// consumed by now.
			long j = addressPosition.Seek(activeSyncObject + nTables, SeekOrigin.Begin);

			// Each array entry is 8 bytes, so the count is capped by the bytes left after the
			// array start, and the record is marked invalid when capping happens.
			long maxSubTables = Math.Max(0, addressPosition.Length - (activeSyncObject + nTables)) / 8;

			if (node.urlMap > maxSubTables)
			{
				node.IsValid = false;
				node.urlMap = (uint)maxSubTables;
			}

			node.userDataList = new ClientQueue[node.urlMap];

			for (uint i = 0; i < node.urlMap; i++)
			{
				// Seeks before each read because ClientQueue.Read jumps to its own sub-data
				// and leaves the stream elsewhere.
				long s4 = addressPosition.Seek(activeSyncObject + nTables + (i * 8), SeekOrigin.Begin);
				// The array start is passed so each entry's offset resolves from it.
				node.userDataList[i] = ClientQueue.Read(addressPosition, 0, activeSyncObject + nTables);
			}

			return node;
		}
	}

	internal partial class DeploymentSettings : OtfTable
	{
		/// <summary>
		/// Twelve-byte record of mostly signed bytes.
		/// </summary>
		private sbyte activeFilter;
		private sbyte logCache;
		private byte sessionEnabled;
		private sbyte nameAvailable;
		private sbyte variableDisposed;
		private sbyte keywordsCollection;
		private sbyte previousFont;
		private sbyte urlHandle;
		private sbyte handlerDisposed;
		private sbyte lineLength;

		internal DeploymentSettings() { tag = 1128418371; }

		internal static DeploymentSettings Read(Stream addressPosition, uint activeWrapper)
		{
			long nodeOffset = addressPosition.Position;
			var node = new DeploymentSettings();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			node.activeFilter = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.logCache = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.sessionEnabled = ShowStub(addressPosition, ref node.isValid);
			node.nameAvailable = (sbyte)ShowStub(addressPosition, ref node.isValid);

			node.variableDisposed = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.keywordsCollection = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.previousFont = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.urlHandle = (sbyte)ShowStub(addressPosition, ref node.isValid);

			node.handlerDisposed = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.lineLength = (sbyte)ShowStub(addressPosition, ref node.isValid);

			// The last two bytes are read and dropped so the stream ends exactly at the record's
			// end, where the caller's next read begins.
			byte byte16 = ShowStub(addressPosition, ref node.isValid);
			byte byte17 = ShowStub(addressPosition, ref node.isValid);

			return node;
		}
	}

	internal class ClientQueue : OtfTable
	{
		private ushort uriEnabled;
		private ushort firstContainer;
		private DirectoryStack uriCache;

		internal ClientQueue() { }

		internal ushort ToggleSelection
		{
			get { return uriEnabled; }
		}

		internal ushort TestTextFile
		{
			get { return firstContainer; }
		}

		internal DirectoryStack CloneImage
		{
			get { return uriCache; }
		}

		internal static ClientQueue Read(Stream addressPosition, uint activeWrapper, uint activeSyncObject)
		{
			long nodeOffset = addressPosition.Position;
			var node = new ClientQueue();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			node.uriEnabled = ReadUInt16(addressPosition, ref node.isValid);
			node.firstContainer = ReadUInt16(addressPosition, ref node.isValid);
			// Relative to activeSyncObject, the start of the sub-range array.
			uint offset = ReadUInt32(addressPosition, ref node.isValid);

			// Seeks to the sub-data now, so DirectoryStack.Read below reads from there.
			long j = addressPosition.Seek(activeSyncObject + offset, SeekOrigin.Begin);

			uint glyphCount = 0;

			// Inclusive bounds give last − first + 1 entries; for example, 5..9 gives 5. Reversed
			// bounds mark the record invalid and leave the count at 0, so the array-based formats
			// read no entries.
			if (node.firstContainer >= node.uriEnabled)
			{
				glyphCount = (uint)node.firstContainer - (uint)node.uriEnabled + 1;
			}
			else
			{
				node.IsValid = false;
			}

			node.uriCache = DirectoryStack.Read(addressPosition, glyphCount);

			return node;
		}
	}

	/// <summary>
	/// Eight-byte header ahead of every lookup format: a format number, a ushort returned as
	/// PrintDatabase's second output, and a 32-bit base added to every lookup result.
	/// </summary>
	internal class StubLayout : OtfTable
	{
		private ushort currentLock;
		private ushort pathAvailable;
		private uint handlerCount;

		internal StubLayout() { }

		internal ushort SaveProcess
		{
			get { return currentLock; }
		}

		internal ushort IncreaseAssistant
		{
			get { return pathAvailable; }
		}

		internal uint InsertVector
		{
			get { return handlerCount; }
		}

		internal static StubLayout Read(Stream addressPosition, uint activeWrapper)
		{
			long nodeOffset = addressPosition.Position;
			var node = new StubLayout();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			node.currentLock = ReadUInt16(addressPosition, ref node.isValid);
			node.pathAvailable = ReadUInt16(addressPosition, ref node.isValid);
			node.handlerCount = ReadUInt32(addressPosition, ref node.isValid);

			return node;
		}
	}

	internal class DirectoryStack : OtfTable
	{
		protected StubLayout cancelInstance;

		internal DirectoryStack() { }

		internal StubLayout AttachPage
		{
			get { return cancelInstance; }
		}

		/// <summary>
		/// Reads the header, then dispatches on its format field to the matching reader, which
		/// continues right after the header. Formats 1 and 3 receive the entry count; the others
		/// size themselves from the stream. Any other format returns null, leaving the stream just
		/// past the header. The header is attached afterwards because the subclass readers never
		/// see it.
		/// </summary>
		internal static DirectoryStack Read(Stream addressPosition, uint activeWrapper)
		{
			DirectoryStack tableFormat = null;
			StubLayout tableFormat1 = StubLayout.Read(addressPosition, 0);

			switch (tableFormat1.SaveProcess)
			{
				case 1: tableFormat = DriveManager.Read(addressPosition, activeWrapper); break;
				case 2: tableFormat = WindowStream.Read(addressPosition); break;
				case 3: tableFormat = ActivityToken.Read(addressPosition, activeWrapper); break;
				case 4: tableFormat = DomainTable.Read(addressPosition); break;
				case 5: tableFormat = DriveAttribute.Read(addressPosition); break;
			}

			if (tableFormat != null)
			{
				tableFormat.cancelInstance = tableFormat1;
			}

			return tableFormat;
		}

		/// <summary>
		/// The base lookup gives a delta of 0; each format overrides it.
		/// </summary>
		internal virtual uint ProcessOutline(ushort addressPosition, ushort activeWrapper)
		{
			return 0;
		}
	}

	internal partial class DriveManager : DirectoryStack
	{
		/// <summary>
		/// One uint per id in the range, indexed by id minus range start.
		/// </summary>
		private uint[] dataEnabled;

		internal DriveManager() { }

		internal static DriveManager Read(Stream addressPosition, uint activeWrapper)
		{
			var outlineGlyphCoordinateMap = new DriveManager();
			outlineGlyphCoordinateMap.dataEnabled = new uint[activeWrapper];
			SearchDialog(addressPosition, outlineGlyphCoordinateMap.dataEnabled, ref outlineGlyphCoordinateMap.isValid);

			return outlineGlyphCoordinateMap;
		}

		/// <summary>
		/// Returns the entry at id − start, or 0 beyond the end. Example: start 5 and id 7 give
		/// entry 2.
		/// </summary>
		internal override uint ProcessOutline(ushort addressPosition, ushort activeWrapper)
		{
			if (addressPosition - activeWrapper >= dataEnabled.Length)
			{
				return 0;
			}

			return dataEnabled[addressPosition - activeWrapper];
		}
	}

	internal class WindowStream : DirectoryStack
	{
		/// <summary>
		/// Fixed size per id: the delta is the id's position in the range times this value.
		/// </summary>
		private uint previousName;
		private DialogCollection rootVariable;

		internal WindowStream() { }

		internal static WindowStream Read(Stream addressPosition)
		{
			var outlineGlyphCoordinateMapFormat2 = new WindowStream();

			outlineGlyphCoordinateMapFormat2.previousName = ReadUInt32(addressPosition, ref outlineGlyphCoordinateMapFormat2.isValid);
			// The eight-byte record is read here to advance the stream; ProcessOutline does not
			// use its fields.
			outlineGlyphCoordinateMapFormat2.rootVariable = DialogCollection.Read(addressPosition, 0);

			return outlineGlyphCoordinateMapFormat2;
		}

		/// <summary>
		/// Computes the delta without a table as (id − start) × size, multiplied in long and
		/// truncated to uint.
		/// </summary>
		internal override uint ProcessOutline(ushort addressPosition, ushort activeWrapper)
		{
			return (uint)((addressPosition - activeWrapper) * (long)previousName);
		}
	}

	internal class ActivityToken : DirectoryStack
	{
		/// <summary>
		/// Same lookup as DriveManager, but with 16-bit entries.
		/// </summary>
		private ushort[] dataEnabled;

		internal ActivityToken() { }

		internal static ActivityToken Read(Stream addressPosition, uint activeWrapper)
		{
			var compactGlyphCoordinateMap = new ActivityToken();
			compactGlyphCoordinateMap.dataEnabled = new ushort[activeWrapper];
			ReplaceAssistant(addressPosition, compactGlyphCoordinateMap.dataEnabled, ref compactGlyphCoordinateMap.isValid);

			return compactGlyphCoordinateMap;
		}

		internal override uint ProcessOutline(ushort addressPosition, ushort activeWrapper)
		{
			if (addressPosition - activeWrapper >= dataEnabled.Length)
			{
				return 0;
			}

			return dataEnabled[addressPosition - activeWrapper];
		}
	}

	internal class DomainTable : DirectoryStack
	{
		/// <summary>
		/// Maps an id directly to its value.
		/// </summary>
		private Dictionary<ushort, ushort> reasonHeader;

		internal DomainTable() { }

		internal static DomainTable Read(Stream addressPosition)
		{
			var compactGlyphCoordinateMapFormat2 = new DomainTable();
			uint numGlyphs = ReadUInt32(addressPosition, ref compactGlyphCoordinateMapFormat2.isValid);
			// Each pair is two ushorts, or 4 bytes, so the pair count is clamped to the bytes
			// remaining, and the table is marked invalid when clamping occurs.
			long maxPairs = Math.Max(0, addressPosition.Length - addressPosition.Position) / 4;
			// The stored count is one less than the number of pairs, hence the + 1.
			long pairCount = numGlyphs + 1L;

			if (pairCount > maxPairs)
			{
				compactGlyphCoordinateMapFormat2.IsValid = false;
				pairCount = maxPairs;
			}

			var ranges = new ushort[pairCount * 2];
			ReplaceAssistant(addressPosition, ranges, ref compactGlyphCoordinateMapFormat2.isValid);
			compactGlyphCoordinateMapFormat2.reasonHeader = new Dictionary<ushort, ushort>();

			// Duplicate keys overwrite earlier ones, so the last pair for an id wins.
			for (int i = 0; i < ranges.Length; i += 2)
			{
				compactGlyphCoordinateMapFormat2.reasonHeader[ranges[i]] = ranges[i + 1];
			}

			return compactGlyphCoordinateMapFormat2;
		}

		/// <summary>
		/// Looks the id up directly and ignores the range start; an unlisted id gives 0.
		/// </summary>
		internal override uint ProcessOutline(ushort addressPosition, ushort activeWrapper)
		{
			if (!reasonHeader.ContainsKey(addressPosition))
			{
				return 0;
			}

			return reasonHeader[addressPosition];
		}
	}

	internal class DriveAttribute : DirectoryStack
	{
		private uint previousName;
		private DialogCollection rootVariable;
		private ushort[] logHeader;

		internal DriveAttribute() { }

		internal static DriveAttribute Read(Stream addressPosition)
		{
			var compactGlyphCoordinateMapFormat3 = new DriveAttribute();

			compactGlyphCoordinateMapFormat3.previousName = ReadUInt32(addressPosition, ref compactGlyphCoordinateMapFormat3.isValid);
			compactGlyphCoordinateMapFormat3.rootVariable = DialogCollection.Read(addressPosition, 0);

			uint numRanges = ReadUInt32(addressPosition, ref compactGlyphCoordinateMapFormat3.isValid);
			// Each listed id takes 2 bytes, so the count is clamped against the bytes left in the
			// same way.
			long maxRanges = Math.Max(0, addressPosition.Length - addressPosition.Position) / 2;

			if (numRanges > maxRanges)
			{
				compactGlyphCoordinateMapFormat3.IsValid = false;
				numRanges = (uint)maxRanges;
			}

			compactGlyphCoordinateMapFormat3.logHeader = new ushort[numRanges];

			ReplaceAssistant(addressPosition, compactGlyphCoordinateMapFormat3.logHeader, ref compactGlyphCoordinateMapFormat3.isValid);

			return compactGlyphCoordinateMapFormat3;
		}

		/// <summary>
		/// The delta is the id's first position in the list times the size. An unlisted id gives 0,
		/// and so does position 0. Example: list [4, 9, 12], size 50 and id 12 give 2 × 50 = 100.
		/// </summary>
		internal override uint ProcessOutline(ushort addressPosition, ushort activeWrapper)
		{
			int ranges = Array.IndexOf(logHeader, addressPosition);
			return (uint)(ranges != -1 ? ranges * previousName : 0);
		}
	}

	internal partial class DialogCollection : OtfTable
	{
		/// <summary>
		/// Eight-byte record, with fields stored in read order.
		/// </summary>
		private byte rootTimer;
		private byte syncObjectInitialized;
		private sbyte containerPosition;
		private sbyte nameSet;
		private byte parentKeywords;
		private sbyte wrapperInitialized;
		private sbyte handlerMap;
		private byte wrapperAvailable;

		internal DialogCollection() { tag = 1128418371; }

		internal byte UnregisterProject
		{
			get { return rootTimer; }
		}

		internal byte PublishClient
		{
			get { return syncObjectInitialized; }
		}

		internal sbyte AllocateVector
		{
			get { return containerPosition; }
		}

		internal sbyte ToggleAssistant
		{
			get { return nameSet; }
		}

		internal byte ExitPath
		{
			get { return parentKeywords; }
		}

		internal sbyte CopyCondition
		{
			get { return wrapperInitialized; }
		}

		internal sbyte ToggleDatabase
		{
			get { return handlerMap; }
		}

		internal byte FormatDevice
		{
			get { return wrapperAvailable; }
		}

		internal static DialogCollection Read(Stream addressPosition, uint activeWrapper)
		{
			long nodeOffset = addressPosition.Position;
			var node = new DialogCollection();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			node.rootTimer = ShowStub(addressPosition, ref node.isValid);
			node.syncObjectInitialized = ShowStub(addressPosition, ref node.isValid);
			node.containerPosition = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.nameSet = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.parentKeywords = ShowStub(addressPosition, ref node.isValid);
			node.wrapperInitialized = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.handlerMap = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.wrapperAvailable = ShowStub(addressPosition, ref node.isValid);

			return node;
		}
	}

	internal partial class XmlFileContext : OtfTable
	{
		/// <summary>
		/// Five-byte record read field by field; its first two bytes match the first two of
		/// DialogCollection.
		/// </summary>
		private byte rootTimer;
		private byte syncObjectInitialized;
		private sbyte activeVariable;
		private sbyte cancelList;
		private byte pathList;

		internal XmlFileContext() { tag = 1128418371; }

		internal byte UnregisterProject
		{
			get { return rootTimer; }
		}

		internal byte PublishClient
		{
			get { return syncObjectInitialized; }
		}

		internal sbyte JoinWindow
		{
			get { return activeVariable; }
		}

		internal sbyte UncheckMemory
		{
			get { return cancelList; }
		}

		internal byte NavigateActivity
		{
			get { return pathList; }
		}

		internal static XmlFileContext Read(Stream addressPosition, uint activeWrapper)
		{
			long nodeOffset = addressPosition.Position;
			var node = new XmlFileContext();

			if (activeWrapper > 0)
			{
				node.IsValid = ((nodeOffset + activeWrapper) <= addressPosition.Length);
			}

			node.rootTimer = ShowStub(addressPosition, ref node.isValid);
			node.syncObjectInitialized = ShowStub(addressPosition, ref node.isValid);
			node.activeVariable = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.cancelList = (sbyte)ShowStub(addressPosition, ref node.isValid);
			node.pathList = ShowStub(addressPosition, ref node.isValid);

			return node;
		}
	}
}
