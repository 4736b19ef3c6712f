/*
 * Reads a list of six-byte entries, each pointing by an offset from the list's start to a block of
 * 16-bit values. NetworkSerializer.Read takes the count, then has ConditionEventArgs.Read parse
 * each entry, passing its own start position as the base for those offsets. ConditionEventArgs
 * keeps an entry only when its PageEditor value is one of eight that the ViewLoader has switched
 * on, jumping out to read the DeploymentSite and then returning to the entry list. Each read
 * threads the isValid flag of the table being built.
 */
using System.Collections.Generic;
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.NETStandard
{
	internal class NetworkSerializer : OtfTable
	{
		#region members
		private ushort category;
		private List<ConditionEventArgs> lastLog;
		#endregion members

		internal NetworkSerializer()
		{
		}
			#region properties
		internal ushort UpdateForm
		{
			get
			{
				return this.category;
			}
			set
			{
				this.category = value;
			}
		}
		internal List<ConditionEventArgs> ViewToolbar
		{
			get
			{
				return this.lastLog;
			}
			set
			{
				this.lastLog = value;
			}
		}
			#endregion properties

		internal static NetworkSerializer Read(Stream addressPosition, int activeWrapper, ViewLoader activeSyncObject)
		{
			// Start of the list; entry offsets read below are relative to this position.
			long offset = addressPosition.Position;

			NetworkSerializer result = new NetworkSerializer();

			// A positive length means the caller knows the table size, so validity becomes whether
			// it fits in the stream; 0 skips the check.
			if (activeWrapper > 0)
			{
				result.IsValid = (offset + activeWrapper) <= addressPosition.Length;
			}

			result.category = ReadUInt16(addressPosition, ref result.isValid);
			result.lastLog = new List<ConditionEventArgs>();

			// Entries are passed length 0, so they skip their own bounds check. Rejected entries
			// come back null and are dropped, so the list can be shorter than UpdateForm: with a
			// count of 3 and one unmatched entry, ViewToolbar holds 2.
			for (int i = 0; i < result.category; i++)
			{
				ConditionEventArgs subTable = ConditionEventArgs.Read(addressPosition, 0, offset, activeSyncObject);

				if (subTable != null)
				{
					result.lastLog.Add(subTable);
				}
			}
			return result;
		}
	}
	internal class ConditionEventArgs : OtfTable
	{
		#region members
		private PageEditor addressCount;
		private ushort uriID;
		private DeploymentSite addressID;
		#endregion members

		internal ConditionEventArgs()
		{
		}
			#region properties
		internal PageEditor LoadStub
		{
			get
			{
				return this.addressCount;
			}
			set
			{
				this.addressCount = value;
			}
		}
		internal ushort SaveDeployment
		{
			get
			{
				return this.uriID;
			}
			set
			{
				this.uriID = value;
			}
		}
		internal DeploymentSite FindQueue
		{
			get
			{
				return this.addressID;
			}
			set
			{
				this.addressID = value;
			}
		}
			#endregion properties

		internal static ConditionEventArgs Read(Stream addressPosition, int activeWrapper, long activeSyncObject, ViewLoader previousValues)
		{
			long offset = addressPosition.Position;
			ConditionEventArgs result = new ConditionEventArgs();

			if (activeWrapper > 0)
			{
				result.IsValid = (offset + activeWrapper) <= addressPosition.Length;
			}

			result.addressCount = (PageEditor)ReadUInt32(addressPosition, ref result.isValid);
			result.uriID = ReadUInt16(addressPosition, ref result.isValid);

			// && binds tighter than ||, so each line pairs one PageEditor value with its own
			// ViewLoader switch; a value whose switch is off falls to the null branch.
			if (result.addressCount == PageEditor.queryHandle && previousValues.SubstitutionFeature1 ||
				result.addressCount == PageEditor.captionEnabled && previousValues.SubstitutionFeature2 ||
				result.addressCount == PageEditor.filterToken && previousValues.SubstitutionFeature3 ||
				result.addressCount == PageEditor.valuesPosition && previousValues.SubstitutionFeature4 ||
				result.addressCount == PageEditor.queryCount && previousValues.SubstitutionFeature5 ||
				result.addressCount == PageEditor.lastName && previousValues.SubstitutionFeature6 ||
				result.addressCount == PageEditor.lastWrapper && previousValues.SubstitutionFeature7 ||
				result.addressCount == PageEditor.keywordsList && previousValues.SubstitutionFeature8)
			{
				// The jump to the block moves the stream, so the saved position lets the caller
				// read the next entry right after this one.
				long savePosition = addressPosition.Position;
				// activeSyncObject is the list start, so an offset of 10 in a list at 200 reads
				// the block at 210.
				long position = addressPosition.Seek(activeSyncObject + result.uriID, SeekOrigin.Begin);
				result.addressID = DeploymentSite.Read(addressPosition, 0);
				addressPosition.Position = savePosition;
			}
			else
			{
				// Both fields were already read, so the stream still moves past this entry and the
				// next one stays aligned.
				result = null;
			}

			return result;
		}

		#region debug
		public virtual string DeleteControl()
		{
			return addressCount.ToString();
		}
		#endregion debug
	}
	internal class DeploymentSite : OtfTable
	{
		#region members
		private ushort nextValues;
		private ushort versionSet;
		private ushort[] handlerHeader;
		#endregion members

		internal DeploymentSite()
		{
		}
			#region properties
		internal ushort UpdatePackage
		{
			get
			{
				return this.nextValues;
			}
			set
			{
				this.nextValues = value;
			}
		}
		internal ushort ToggleRegistry
		{
			get
			{
				return this.versionSet;
			}
			set
			{
				this.versionSet = value;
			}
		}
		internal ushort[] IncreaseWindow
		{
			get
			{
				return this.handlerHeader;
			}
			set
			{
				this.handlerHeader = value;
			}
		}
			#endregion properties

		/// <summary>
		/// Reads a 16-bit value, then a count and that many 16-bit entries; a count of 0 yields an
		/// empty IncreaseWindow array.
		/// </summary>
		internal static DeploymentSite Read(Stream addressPosition, int activeWrapper)
		{
			long offset = addressPosition.Position;

			DeploymentSite result = new DeploymentSite();

			if (activeWrapper > 0)
			{
				result.IsValid = (offset + activeWrapper) <= addressPosition.Length;
			}

			result.nextValues = ReadUInt16(addressPosition, ref result.isValid);
			result.versionSet = ReadUInt16(addressPosition, ref result.isValid);
			result.handlerHeader = new ushort[result.versionSet];

			ReplaceAssistant(addressPosition, result.handlerHeader, ref result.isValid);

			return result;
		}
	}
}
