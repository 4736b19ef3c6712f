/*
 * Parses OpenType glyph-positioning structures from a font stream into in-memory tables: glyph
 * class maps, coverage maps, anchors, context and chaining-context subtables in three formats
 * each, cursive attachment subtables, extension wrappers, a lookup's subtable list and mark-style
 * records. Each static Read takes the stream positioned at a structure's start and remembers that
 * position. It reads the fixed header fields in order, then seeks to each nonzero offset, measured
 * from that start, to read child tables. Every field read shares a ref validity flag that
 * accumulates failures. Format dispatchers step back two bytes so the chosen subtype re-reads its
 * header from the structure's start, while FormContext and ToolbarContext pick the reader by
 * lookup type.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;


namespace Mivoza.Pdf.NetStandard
{
	internal partial class ViewAttribute : DeploymentDictionary
	{
		/// <summary>
		/// First glyph this class map covers; glyph g maps to rootSyncObject[g - userData].
		/// </summary>
		private ushort userData;
		private ushort[] rootSyncObject;
		/// <summary>
		/// Sets the format number held in the base class to 1, identifying the
		/// start-glyph-plus-array layout.
		/// </summary>
		internal ViewAttribute() => this.previousLock = 1;
		/// <summary>
		/// Reads the start glyph, then a count, then that many 16-bit class values. The array is
		/// only allocated when both header reads kept isValid true, so on failure rootSyncObject
		/// stays null.
		/// </summary>
		internal static ViewAttribute Read(Stream stream)
		{
			ViewAttribute table = new ViewAttribute();
			table.userData = OtfTable.AttachDeployment(stream, ref table.isValid);
			ushort count = OtfTable.AttachDeployment(stream, ref table.isValid);
			if(table.isValid)
			{
				table.rootSyncObject = new ushort[count];
				OtfTable.ReadUInt16Array(stream, table.rootSyncObject, ref table.isValid);
			}
			return table;
		}
		internal override int BatchBuildEmulator(ushort glyph)
		{
			// With userData 50 and three values, glyph 51 gives index 1 and returns
			// rootSyncObject[1]. Glyph 49 gives -1 and glyph 53 gives 3, which is past the end, so
			// both return -1.
			int index = (int)glyph - (int)this.userData;
			if(index >= 0)
			{
				if (index < this.rootSyncObject.Length)
					return (int)this.rootSyncObject[index];
			}
			return -1;
		}
	}

	internal partial class DeviceOptions : DeploymentDictionary
	{
		/// <summary>
		/// Flat triples of start glyph, end glyph and class value, so range k occupies slots 3k,
		/// 3k+1 and 3k+2.
		/// </summary>
		private ushort[] rootTimer;
		internal DeviceOptions() => this.previousLock = 2;
		internal static DeviceOptions Read(Stream stream)
		{
			DeviceOptions table = new DeviceOptions();
			ushort count = OtfTable.AttachDeployment(stream, ref table.isValid);
			if(table.isValid)
			{
				// Each range record is three 16-bit values, hence count * 3.
				table.rootTimer = new ushort[count * 3];
				OtfTable.ReadUInt16Array(stream, table.rootTimer, ref table.isValid);
			}
			return table;
		}
		internal override int BatchBuildEmulator(ushort glyph)
		{
			// Scans ranges in file order and returns the class of the first range whose inclusive
			// bounds contain the glyph. With the triple (10, 20, 3), glyph 15 returns 3 and glyph
			// 21 falls through to -1.
			for(var i = 0; i < this.rootTimer.Length; i += 3)
			{
				if (this.rootTimer[i] <= glyph && glyph <= this.rootTimer[i + 1])
					return (int)this.rootTimer[i + 2];
			}
			return -1;
		}
	}

	/// <summary>
	/// Base for coverage maps: InsertToolbox turns a glyph into its coverage index, or -1 when the
	/// glyph is not covered, and DeleteActivity receives the raw 16-bit values read by Read.
	/// </summary>
	internal class EmulatorStack : OtfTable
	{
		/// <summary>
		/// Coverage format number, set by each subclass constructor and exposed through JoinNode.
		/// </summary>
		protected ushort nextWrapper;
		public EmulatorStack(){}
		internal ushort JoinNode
		{
			get => this.nextWrapper;
			set => this.nextWrapper = value;
		}
		internal virtual void DeleteActivity(ushort[] values) {}
		internal virtual int InsertToolbox(int glyph) => -1;
		/// <summary>
		/// Reads format and count, then picks the subclass and the number of 16-bit values to read:
		/// count for format 1, count * 3 for format 2.
		/// </summary>
		internal static EmulatorStack Read(Stream stream)
		{
			bool valid = true;
			EmulatorStack coverage = null;
			var format = OtfTable.AttachDeployment(stream, ref valid);
			ushort count = OtfTable.AttachDeployment(stream, ref valid);
			int length = 0;
			switch (format)
			{
				case 1:
					length = (int)count;
					coverage = new BookmarkHelper();
					break;
				case 2:
					length = (int)count * 3;
					coverage = new StreamService();
					break;
				default:
					// For an unknown format coverage stays null and length stays 0, so the method
					// returns null without reading any further data.
					valid = false;
					break;
			}
			// A zero count skips the array read and DeleteActivity, so the returned instance holds
			// no glyph data.
			if (length != 0)
			{
				ushort[] values = new ushort[length];
				OtfTable.ReadUInt16Array(stream, values, ref valid);
				coverage.DeleteActivity(values);
			}
			return coverage;
		}
	}

	internal class BookmarkHelper : EmulatorStack
	{
		/// <summary>
		/// Maps each listed glyph to its position in the file's glyph array. If a glyph is listed
		/// twice, the later position overwrites the earlier one.
		/// </summary>
		private Dictionary<int, int> uri;
		internal BookmarkHelper()
		{
			this.nextWrapper = 1;
			this.uri = new Dictionary<int, int>();
		}
		internal override void DeleteActivity(ushort[] values)
		{
			for (var i = 0; i < values.Length; i++)
				this.uri[values[i]] = i;
		}
		/// <summary>
		/// Looks the glyph up directly; for a glyph list (7, 9, 12), glyph 9 returns 1 and glyph 8
		/// returns -1.
		/// </summary>
		internal override int InsertToolbox(int glyph)
		{
			if (this.uri.ContainsKey(glyph))
				return this.uri[glyph];
			return -1;
		}
	}

	internal class StreamService : EmulatorStack
	{
		/// <summary>
		/// Flat triples of start glyph, end glyph and the coverage index of the start glyph;
		/// DeleteActivity keeps the read array itself.
		/// </summary>
		private ushort[] dataHeader;
		internal StreamService() => this.nextWrapper = 2;
		internal override void DeleteActivity(ushort[] values) => this.dataHeader = values;
		/// <summary>
		/// The coverage index is offset from the range's starting index: with the triple (10, 20,
		/// 5), glyph 13 gives 5 + 13 - 10 = 8. The loop does not stop at a match, so when ranges
		/// overlap the last matching range decides the result.
		/// </summary>
		internal override int InsertToolbox(int glyph)
		{
			int index = -1;
			for (var i = 0; i < this.dataHeader.Length; i += 3)
			{
				if (glyph >= this.dataHeader[i] && glyph <= this.dataHeader[i + 1])
					index = (int)this.dataHeader[i + 2] + glyph - (int)this.dataHeader[i];
			}
			return index;
		}
	}

	/// <summary>
	/// Anchor point: a format number and two signed coordinates, with a format-dependent tail.
	/// </summary>
	internal class StoreStack : OtfTable
	{
		private ushort lockAvailable;
		private short idAvailable;
		private short containerSet;
		private ushort firstVariable;
		public StoreStack(){}
		internal static StoreStack Read(Stream stream)
		{
			StoreStack anchor = new StoreStack();
			anchor.lockAvailable = OtfTable.AttachDeployment(stream, ref anchor.isValid);
			anchor.idAvailable = OtfTable.DetachStore(stream, ref anchor.isValid);
			anchor.containerSet = OtfTable.DetachStore(stream, ref anchor.isValid);
			// Format 2 adds one 16-bit value, kept in firstVariable. Format 3 has two more 16-bit
			// fields, which are read to advance the stream and then dropped. Any other format
			// reads only the first three fields.
			if (anchor.lockAvailable == 2)
				anchor.firstVariable = OtfTable.AttachDeployment(stream, ref anchor.isValid);
			else if (anchor.lockAvailable == 3)
			{
				OtfTable.AttachDeployment(stream, ref anchor.isValid);
				OtfTable.AttachDeployment(stream, ref anchor.isValid);
			}
			return anchor;
		}
	}

	/// <summary>
	/// Base for chaining-context subtables; previousLock holds the subtable format and variableMap
	/// the owner passed to Read.
	/// </summary>
	internal class SelectionList : SolutionToken
	{
		protected ushort previousLock;
		private ClientConverter variableMap;
		public SelectionList(){}
		internal ushort GenerateActivator { get => this.previousLock; set => this.previousLock = value; }
		internal ClientConverter RebuildDisk { get => this.variableMap; set => this.variableMap = value; }
		/// <summary>
		/// Peeks at the format and hands the stream to the matching format reader; an unknown
		/// format, or a failed format read, returns null.
		/// </summary>
		internal static SelectionList Read(Stream stream, ClientConverter owner)
		{
			SelectionList lookup = null;
			bool valid = true;
			ushort format = OtfTable.AttachDeployment(stream, ref valid);
			if(valid)
			{
				// Rewinds over the format field, because each format reader measures its offsets
				// from its own start position and reads the format itself again.
				stream.Seek(-2, SeekOrigin.Current);
				switch (format)
				{
					case 1:
						lookup = AssistantType.Read(stream);
						break;
					case 2:
						lookup = ReferenceSerializer.Read(stream);
						break;
					case 3:
						lookup = LineCollection.Read(stream);
						break;
				}
			}
			// The owner is only attached to a successfully created subtable, since format readers
			// do not receive it.
			if (lookup != null)
				lookup.variableMap = owner;
			return lookup;
		}
		public virtual string IncreaseLine() => "Chaining context lookup";

	}

	/// <summary>
	/// Chaining-context format 1: a coverage table plus an array of rule sets, each an array of
	/// parsed rules.
	/// </summary>
	internal class AssistantType : SelectionList
	{
		private EmulatorStack managerCollection;
		private DirectoryInfo[][] uriEnabled;
		internal AssistantType(){}
		internal static AssistantType Read(Stream stream)
		{
			long start = stream.Position;
			AssistantType lookup = new AssistantType();
			lookup.previousLock = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort coverageOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort setCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			// Every offset in the header is read before any seek, because seeking moves the stream
			// away from the header.
			var setOffsets = new ushort[setCount];
			OtfTable.ReadUInt16Array(stream, setOffsets, ref lookup.isValid);
			if (coverageOffset > 0)
			{
				stream.Seek(start + coverageOffset, SeekOrigin.Begin);
				lookup.managerCollection = EmulatorStack.Read(stream);
			}
			// Slots whose set offset is zero stay null.
			lookup.uriEnabled = new DirectoryInfo[setCount][];
			for (var i = 0; i < setCount; i++)
			{
				if (setOffsets[i] != 0)
				{
					stream.Seek(start + setOffsets[i], SeekOrigin.Begin);
					ushort ruleCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
					ushort[] ruleOffsets = new ushort[ruleCount];
					OtfTable.ReadUInt16Array(stream, ruleOffsets, ref lookup.isValid);
					lookup.uriEnabled[i] = new DirectoryInfo[ruleCount];
					for(var j = 0; j < ruleCount; j++)
					{
						// Rule offsets are relative to their rule set, not to the subtable: with
						// start 100, set offset 20 and rule offset 8, the rule is read at 128.
						stream.Seek(start + setOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
						lookup.uriEnabled[i][j] = DirectoryInfo.Read(stream);
					}
				}
			}
			return lookup;
		}
		public override string IncreaseLine() => "Chaining context lookup - format 1";
	}

	/// <summary>
	/// Chaining-context format 2: a coverage table, three class maps for the backtrack, input and
	/// lookahead glyphs, and rule sets of class-based rules.
	/// </summary>
	internal class ReferenceSerializer : SelectionList
	{
		private EmulatorStack managerCollection;
		private DeploymentDictionary rootVersion;
		private DeploymentDictionary queryCollection;
		private DeploymentDictionary activeKeywords;
		private TextFileCollection[][] optionsID;
		internal ReferenceSerializer(){}
		internal static ReferenceSerializer Read(Stream stream)
		{
			long start = stream.Position;
			ReferenceSerializer lookup = new ReferenceSerializer();
			lookup.previousLock = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort coverageOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort backtrackOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort inputOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort lookaheadOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort setCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort[] setOffsets = new ushort[setCount];
			OtfTable.ReadUInt16Array(stream, setOffsets, ref lookup.isValid);
			// A zero offset leaves the matching field null; each nonzero one is resolved from the
			// subtable start.
			if (coverageOffset > 0)
			{
				stream.Seek(start + coverageOffset, SeekOrigin.Begin);
				lookup.managerCollection = EmulatorStack.Read(stream);
			}
			if (backtrackOffset > 0)
			{
				stream.Seek(start + backtrackOffset, SeekOrigin.Begin);
				// Class maps are read through DeploymentDictionary.RegisterPage, which is expected
				// to choose the class-map format.
				lookup.rootVersion = DeploymentDictionary.RegisterPage(stream);
			}
			if (inputOffset > 0)
			{
				stream.Seek(start + inputOffset, SeekOrigin.Begin);
				lookup.queryCollection = DeploymentDictionary.RegisterPage(stream);
			}
			if (lookaheadOffset > 0)
			{
				stream.Seek(start + lookaheadOffset, SeekOrigin.Begin);
				lookup.activeKeywords = DeploymentDictionary.RegisterPage(stream);
			}
			// Rule sets are resolved the same way as in format 1: set offset from the subtable
			// start, rule offset from the set.
			lookup.optionsID = new TextFileCollection[setCount][];
			for (var i = 0; i < setCount; i++)
			{
				if (setOffsets[i] != 0)
				{
					stream.Seek(start + setOffsets[i], SeekOrigin.Begin);
					ushort ruleCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
					ushort[] ruleOffsets = new ushort[ruleCount];
					OtfTable.ReadUInt16Array(stream, ruleOffsets, ref lookup.isValid);
					lookup.optionsID[i] = new TextFileCollection[ruleCount];
					for(var j = 0; j < ruleCount; j++)
					{
						stream.Seek(start + setOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
						lookup.optionsID[i][j] = TextFileCollection.Read(stream);
					}
				}
			}
			return lookup;
		}
		public override string IncreaseLine() => "Chaining context lookup - format 2";
	}

	/// <summary>
	/// Chaining-context format 3: separate coverage tables for each backtrack, input and lookahead
	/// position, plus lookup records.
	/// </summary>
	internal class LineCollection : SelectionList
	{
		private EmulatorStack[] managerInitialized;
		private EmulatorStack[] lastFilter;
		private EmulatorStack[] activeValues;
		private ushort[] lockHeader;
		internal LineCollection(){}
		internal static LineCollection Read(Stream stream)
		{
			long start = stream.Position;
			LineCollection lookup = new LineCollection();
			lookup.previousLock = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			// The three offset arrays and the records follow one another in the header, so they
			// must all be read in this order before any seek.
			ushort backtrackCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort[] backtrackOffsets = new ushort[backtrackCount];
			OtfTable.ReadUInt16Array(stream, backtrackOffsets, ref lookup.isValid);
			lookup.managerInitialized = new EmulatorStack[backtrackCount];
			ushort inputCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort[] inputOffsets = new ushort[inputCount];
			OtfTable.ReadUInt16Array(stream, inputOffsets, ref lookup.isValid);
			lookup.lastFilter = new EmulatorStack[inputCount];
			ushort lookaheadCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort[] lookaheadOffsets = new ushort[lookaheadCount];
			OtfTable.ReadUInt16Array(stream, lookaheadOffsets, ref lookup.isValid);
			lookup.activeValues = new EmulatorStack[lookaheadCount];
			ushort recordCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			// Each record is two 16-bit values, stored flat so record k uses slots 2k and 2k+1.
			// They are kept as read, with no tables followed.
			lookup.lockHeader = new ushort[recordCount * 2];
			OtfTable.ReadUInt16Array(stream, lookup.lockHeader, ref lookup.isValid);
			// A zero offset leaves the coverage slot for that position null.
			for (var i = 0; i < backtrackCount; i++)
			{
				if(backtrackOffsets[i] > 0)
				{
					stream.Seek(start + backtrackOffsets[i], SeekOrigin.Begin);
					lookup.managerInitialized[i] = EmulatorStack.Read(stream);
				}
			}
			for (var i = 0; i < inputCount; i++)
			{
				if(inputOffsets[i] > 0)
				{
					stream.Seek(start + inputOffsets[i], SeekOrigin.Begin);
					lookup.lastFilter[i] = EmulatorStack.Read(stream);
				}
			}
			for(var i = 0; i < lookaheadCount; i++)
			{
				if(lookaheadOffsets[i] > 0)
				{
					stream.Seek(start + lookaheadOffsets[i], SeekOrigin.Begin);
					lookup.activeValues[i] = EmulatorStack.Read(stream);
				}
			}
			return lookup;
		}
		public override string IncreaseLine() => "Chaining context lookup - format 3";
	}

	/// <summary>
	/// Base for context subtables, with the same format-peek dispatch and owner handling as
	/// SelectionList.
	/// </summary>
	internal class ActivityOptions : SolutionToken
	{
		protected ushort previousLock;
		private ClientConverter variableMap;
		public ActivityOptions() {}
		internal ushort GenerateActivator { get => this.previousLock; set => this.previousLock = value; }
		internal ClientConverter RebuildDisk { get => this.variableMap; set => this.variableMap = value; }
		internal static ActivityOptions Read(Stream stream, ClientConverter owner)
		{
			ActivityOptions lookup = null;
			bool valid = true;
			ushort format = OtfTable.AttachDeployment(stream, ref valid);
			if(valid)
			{
				// Rewinds over the format so the format reader starts at the subtable's first
				// byte.
				stream.Seek(-2, SeekOrigin.Current);
				switch (format)
				{
					case 1:
						lookup = ActionEditor.Read(stream);
						break;
					case 2:
						lookup = NetworkTree.Read(stream);
						break;
					case 3:
						lookup = DeploymentEventArgs.Read(stream);
						break;
				}
			}
			if(lookup != null)
				lookup.variableMap = owner;
			return lookup;
		}
		public virtual string IncreaseLine() => "Context lookup";
	}

	/// <summary>
	/// Context format 1: a coverage table plus rule sets of glyph-based rules, resolved like the
	/// chaining format 1 sets.
	/// </summary>
	internal class ActionEditor : ActivityOptions
	{
		private EmulatorStack managerCollection;
		private NetworkManager[][] namesLength;
		internal ActionEditor(){}
		internal static ActionEditor Read(Stream stream)
		{
			long start = stream.Position;
			ActionEditor lookup = new ActionEditor();
			lookup.previousLock = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort coverageOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort setCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort[] setOffsets = new ushort[setCount];
			OtfTable.ReadUInt16Array(stream, setOffsets, ref lookup.isValid);
			if (coverageOffset > 0)
			{
				stream.Seek(start + coverageOffset, SeekOrigin.Begin);
				lookup.managerCollection = EmulatorStack.Read(stream);
			}
			lookup.namesLength = new NetworkManager[setCount][];
			for(var i = 0; i < setCount; i++)
			{
				if(setOffsets[i] != 0)
				{
					stream.Seek(start + setOffsets[i], SeekOrigin.Begin);
					ushort ruleCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
					ushort[] ruleOffsets = new ushort[ruleCount];
					OtfTable.ReadUInt16Array(stream, ruleOffsets, ref lookup.isValid);
					lookup.namesLength[i] = new NetworkManager[ruleCount];
					for (var j = 0; j < ruleCount; j++)
					{
						// Same two-level offset sum as the chaining readers: the set offset from
						// the subtable start, then the rule offset from the set.
						stream.Seek(start + setOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
						lookup.namesLength[i][j] = NetworkManager.Read(stream);
					}
				}
			}
			return lookup;
		}
		public override string IncreaseLine() => "Context lookup - format 1";
	}

	/// <summary>
	/// Context format 2: a coverage table, one class map, and rule sets whose offsets follow the
	/// same two-level scheme.
	/// </summary>
	internal class NetworkTree : ActivityOptions
	{
		private EmulatorStack managerCollection;
		private DeploymentDictionary keywordsAvailable;
		private NetworkManager[][] namesLength;
		internal NetworkTree(){}
		internal static NetworkTree Read(Stream stream)
		{
			long start = stream.Position;
			NetworkTree lookup = new NetworkTree();
			lookup.previousLock = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort coverageOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort classDefOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort setCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			var setOffsets = new ushort[setCount];
			OtfTable.ReadUInt16Array(stream, setOffsets, ref lookup.isValid);
			if (coverageOffset > 0)
			{
				stream.Seek(start + coverageOffset, SeekOrigin.Begin);
				lookup.managerCollection = EmulatorStack.Read(stream);
			}
			if(classDefOffset > 0)
			{
				stream.Seek(start + classDefOffset, SeekOrigin.Begin);
				lookup.keywordsAvailable = DeploymentDictionary.RegisterPage(stream);
			}
			lookup.namesLength = new NetworkManager[setCount][];
			for(var i = 0; i < setCount; i++)
			{
				if(setOffsets[i] != 0)
				{
					stream.Seek(start + setOffsets[i], SeekOrigin.Begin);
					ushort ruleCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
					ushort[] ruleOffsets = new ushort[ruleCount];
					OtfTable.ReadUInt16Array(stream, ruleOffsets, ref lookup.isValid);
					lookup.namesLength[i] = new NetworkManager[ruleCount];
					for(var j = 0; j < ruleCount; j++)
					{
						stream.Seek(start + setOffsets[i] + ruleOffsets[j], SeekOrigin.Begin);
						lookup.namesLength[i][j] = NetworkManager.Read(stream);
					}
				}
			}
			return lookup;
		}
		public override string IncreaseLine() => "Context lookup - format 2";
	}

	/// <summary>
	/// Context format 3: one coverage table per input position plus flat lookup records.
	/// </summary>
	internal class DeploymentEventArgs : ActivityOptions
	{
		private EmulatorStack[] lineInstance;
		private ushort[] lockHeader;
		internal DeploymentEventArgs(){}
		internal static DeploymentEventArgs Read(Stream stream)
		{
			long start = stream.Position;
			DeploymentEventArgs lookup = new DeploymentEventArgs();
			lookup.previousLock = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			// In this layout both counts come before the coverage offsets, unlike the chaining
			// format, so the reads must keep this order.
			ushort glyphCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort recordCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort[] coverageOffsets = new ushort[glyphCount];
			OtfTable.ReadUInt16Array(stream, coverageOffsets, ref lookup.isValid);
			lookup.lineInstance = new EmulatorStack[glyphCount];
			// Records are stored flat, two 16-bit values each, as read.
			lookup.lockHeader = new ushort[recordCount * 2];
			OtfTable.ReadUInt16Array(stream, lookup.lockHeader, ref lookup.isValid);
			// Zero offsets leave null entries in lineInstance.
			for(var i = 0; i < coverageOffsets.Length; i++)
			{
				if(coverageOffsets[i] > 0)
				{
					stream.Seek(start + coverageOffsets[i], SeekOrigin.Begin);
					lookup.lineInstance[i] = EmulatorStack.Read(stream);
				}
			}
			return lookup;
		}
		public override string IncreaseLine() => "Context lookup - format 3";
	}

	/// <summary>
	/// Cursive attachment subtable: a coverage table plus two anchors for each record.
	/// </summary>
	internal class SelectionTree : SolutionToken
	{
		protected ushort previousLock;
		protected EmulatorStack managerCollection;
		protected StoreStack[] lastWrapper;
		public SelectionTree(){}
		internal ushort GenerateActivator { get => this.previousLock; set => this.previousLock = value; }
		internal static SelectionTree Read(Stream stream)
		{
			long start = stream.Position;
			SelectionTree lookup = new SelectionTree();
			// The format value is stored but not checked; the layout below is always assumed.
			lookup.previousLock = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort coverageOffset = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			ushort recordCount = OtfTable.AttachDeployment(stream, ref lookup.isValid);
			// Anchor offsets are kept flat, two per record, so record k uses slots 2k and 2k+1 in
			// both arrays.
			lookup.lastWrapper = new StoreStack[recordCount * 2];
			ushort[] anchorOffsets = new ushort[recordCount * 2];
			OtfTable.ReadUInt16Array(stream, anchorOffsets, ref lookup.isValid);
			if (coverageOffset > 0)
			{
				stream.Seek(start + coverageOffset, SeekOrigin.Begin);
				lookup.managerCollection = EmulatorStack.Read(stream);
			}
			for(var i = 0; i < anchorOffsets.Length; i++)
			{
				// A zero offset means that anchor is absent, and its slot stays null.
				if(anchorOffsets[i] != 0)
				{
					stream.Seek(start + anchorOffsets[i], SeekOrigin.Begin);
					lookup.lastWrapper[i] = StoreStack.Read(stream);
				}
			}
			return lookup;
		}
		public virtual string IncreaseLine() => "Cursive attachment lookup - format 1";
	}

	/// <summary>
	/// Reads an extension wrapper and returns the subtable it points to.
	/// </summary>
	internal class ToolbarContext : ComponentSite
	{
		public ToolbarContext(){}
		internal static SolutionToken Read(Stream stream, ClientConverter owner, out ushort lookupType)
		{
			long start = stream.Position;
			bool valid = true;
			// The wrapper's format field is read only to advance past it.
			OtfTable.AttachDeployment(stream, ref valid);
			lookupType = OtfTable.AttachDeployment(stream, ref valid);
			// The extension offset is a 32-bit value, measured from the wrapper's own start.
			uint extensionOffset = OtfTable.PrintDirectory(stream, ref valid);
			stream.Seek(start + extensionOffset, SeekOrigin.Begin);
			// Types 1 to 8 go to the same readers FormContext uses. An extension type of 9 or any
			// unknown type returns null, so wrappers cannot nest.
			switch(lookupType)
			{
				case 1:
					return PluginStack.RegisterPage(stream);
				case 2:
					return ServerContext.RegisterPage(stream);
				case 3:
					return SelectionTree.Read(stream);
				case 4:
					return AddinConverter.RegisterPage(stream);
				case 5:
					return TemplateStream.RegisterPage(stream);
				case 6:
					return Emulator.RegisterPage(stream);
				case 7:
					return ActivityOptions.Read(stream, owner);
				case 8:
					return SelectionList.Read(stream, owner);
			}
			return null;
		}
		public virtual string IncreaseLine() => "Extension positioning lookup";
	}

	internal class SolutionToken : OtfTable
	{
		public SolutionToken() {}
	}

	/// <summary>
	/// A lookup: header data read by BitmapResolver.EnableView, followed by one subtable per
	/// offset, each parsed by the lookup's type.
	/// </summary>
	internal class FormContext : BitmapResolver
	{
		private SolutionToken[] lastTimer;
		internal FormContext(){}
		internal SolutionToken[] PublishWindow { get => this.lastTimer; }
		internal static FormContext Read(Stream stream, int length, ClientConverter owner)
		{
			long start = stream.Position;
			FormContext lookup = new FormContext();
			// With a positive length, validity only records whether the whole lookup fits inside
			// the stream. With zero or negative length, IsValid is left unchanged.
			if(length > 0)
				lookup.IsValid = start + length <= stream.Length;
			// EnableView fills managerPosition with subtable offsets relative to start and
			// pathList with the lookup type used below.
			BitmapResolver.EnableView(lookup, stream);
			lookup.lastTimer = new SolutionToken[lookup.managerPosition.Length];
			for(var i = 0; i < lookup.managerPosition.Length; ++i)
			{
				stream.Seek(start + lookup.managerPosition[i], SeekOrigin.Begin);
				// Every subtable of a lookup is parsed with the same type, taken from the lookup
				// header.
				ushort lookupType = lookup.pathList;
				// Unknown types leave the subtable slot null.
				switch(lookupType)
				{
					case 1:
						lookup.lastTimer[i] = PluginStack.RegisterPage(stream);
						break;
					case 2:
						lookup.lastTimer[i] = ServerContext.RegisterPage(stream);
						break;
					case 3:
						lookup.lastTimer[i] = SelectionTree.Read(stream);
						break;
					case 4:
						lookup.lastTimer[i] = AddinConverter.RegisterPage(stream);
						break;
					case 5:
						lookup.lastTimer[i] = TemplateStream.RegisterPage(stream);
						break;
					case 6:
						lookup.lastTimer[i] = Emulator.RegisterPage(stream);
						break;
					case 7:
						lookup.lastTimer[i] = ActivityOptions.Read(stream, owner);
						break;
					case 8:
						lookup.lastTimer[i] = SelectionList.Read(stream, owner);
						break;
					case 9:
						// For extension subtables the inner type is discarded; only the unwrapped
						// subtable is stored.
						ushort extensionType;
						lookup.lastTimer[i] = ToolbarContext.Read(stream, owner, out extensionType);
						break;
				}
			}
			return lookup;
		}
		public virtual string IncreaseLine() => "Unknown lookup type";
	}

	/// <summary>
	/// Lookup type numbers matching the dispatch cases above: 9 is the extension wrapper.
	/// </summary>
	internal class FileToken
	{
		internal const ushort captionHandle = 1;
		internal const ushort lastColor = 2;
		internal const ushort filterSet = 3;
		internal const ushort userDataCollection = 4;
		internal const ushort line = 5;
		internal const ushort childWindow = 6;
		internal const ushort lineDisposed = 7;
		internal const ushort syncObjectMap = 8;
		internal const ushort childFilter = 9;
		public FileToken(){}
	}
}

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	/// Reads a counted array of records, each holding a 16-bit value and an optional anchor.
	/// </summary>
	internal class PluginDictionary : OtfTable
	{
		public PluginDictionary(){}
		internal static ToolboxSet[] Read(Stream stream)
		{
			ToolboxSet[] records = null;
			bool valid = true;
			// Anchor offsets are relative to the array start, which comes before the count field,
			// so it is captured first.
			uint start = (uint)stream.Position;
			ushort count = OtfTable.AttachDeployment(stream, ref valid);
			// A count of zero yields an empty array rather than null.
			records = new ToolboxSet[count];
			for(ushort i = 0; i < count; i++)
			{
				records[i] = ToolboxSet.Read(stream, start);
			}
			return records;
		}
	}

	/// <summary>
	/// One array record: a 16-bit value and the anchor its offset points to, or null when the
	/// offset is zero.
	/// </summary>
	internal class ToolboxSet : OtfTable
	{
		private ushort nameHandle;
		private StoreStack userDataMap;
		public ToolboxSet(){}
		internal static ToolboxSet Read(Stream stream, uint baseOffset)
		{
			ToolboxSet record = new ToolboxSet();
			record.nameHandle = OtfTable.AttachDeployment(stream, ref record.isValid);
			ushort anchorOffset = OtfTable.AttachDeployment(stream, ref record.isValid);
			if(anchorOffset != 0)
			{
				// The record fields are read in sequence, so the position is saved before jumping
				// to the anchor.
				var position = stream.Position;
				stream.Seek((long)(baseOffset + anchorOffset), SeekOrigin.Begin);
				record.userDataMap = StoreStack.Read(stream);
				// Restoring the position lets the next record be read right after this one.
				// Without it, the next read would start inside the anchor data.
				stream.Position = position;
			}
			return record;
		}
	}
}
