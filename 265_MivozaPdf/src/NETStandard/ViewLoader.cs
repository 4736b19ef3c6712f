/*
 * Option set for TrueType font handling that maps switches to the optional font tables to keep.
 * OrderTemplate turns the switches into table tags, with color tables grouped as one option,
 * kerning as another and eight substitution switches that all map to GSUB. Each tag constant packs
 * its four ASCII characters into an int, first character in the high byte, as OpenType table
 * directories store them.
 */
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.NETStandard
{
	internal class ViewLoader
	{
		private const int CpalTableTag=0x4350414C;
		private const int ColrTableTag=0x434F4C52;
		private const int CblcTableTag=0x43424C43;
		private const int CbdtTableTag=0x43424454;
		private const int SvgTableTag=0x53564720;
		private const int KernTableTag=0x6B65726E;
		private const int GsubTableTag=0x47535542;

		private bool includeColorTables;
		private bool includeKerning;
		private bool substitutionFeature1;
		private bool substitutionFeature2;
		private bool substitutionFeature3;
		private bool substitutionFeature4;
		private bool substitutionFeature5;
		private bool substitutionFeature6;
		private bool substitutionFeature7;
		private bool substitutionFeature8;

		public ViewLoader()
		{
			this.substitutionFeature8=false;
		}

		public bool IncludeColorTables
		{
			get
			{
				return this.includeColorTables;
			}
			set
			{
				this.includeColorTables=value;
			}
		}

		public bool IncludeKerning
		{
			get
			{
				return this.includeKerning;
			}
			set
			{
				this.includeKerning=value;
			}
		}

		public bool SubstitutionFeature1
		{
			get
			{
				return this.substitutionFeature1;
			}
			set
			{
				this.substitutionFeature1=value;
			}
		}

		public bool SubstitutionFeature2
		{
			get
			{
				return this.substitutionFeature2;
			}
			set
			{
				this.substitutionFeature2=value;
			}
		}

		public bool SubstitutionFeature3
		{
			get
			{
				return this.substitutionFeature3;
			}
			set
			{
				this.substitutionFeature3=value;
			}
		}

		public bool SubstitutionFeature4
		{
			get
			{
				return this.substitutionFeature4;
			}
			set
			{
				this.substitutionFeature4=value;
			}
		}

		public bool SubstitutionFeature5
		{
			get
			{
				return this.substitutionFeature5;
			}
			set
			{
				this.substitutionFeature5=value;
			}
		}

		public bool SubstitutionFeature6
		{
			get
			{
				return this.substitutionFeature6;
			}
			set
			{
				this.substitutionFeature6=value;
			}
		}

		public bool SubstitutionFeature7
		{
			get
			{
				return this.substitutionFeature7;
			}
			set
			{
				this.substitutionFeature7=value;
			}
		}

		/// <summary>
		/// Unlike the other substitution switches this one is internal, but it still triggers GSUB
		/// in OrderTemplate.
		/// </summary>
		internal bool SubstitutionFeature8
		{
			get
			{
				return this.substitutionFeature8;
			}
			set
			{
				this.substitutionFeature8=value;
			}
		}

		/// <summary>
		/// A HashSet removes duplicates, so GSUB appears once however many switches are on. For
		/// example, kerning plus SubstitutionFeature3 yields two tags, kern and GSUB. With
		/// everything off the result is an empty array. Tag order follows HashSet enumeration and
		/// is not guaranteed.
		/// </summary>
		internal int[] OrderTemplate()
		{
			var tableTags=new HashSet<int>();

			// The five color-related tables are included or left out together.
			if(this.includeColorTables)
			{
				tableTags.Add(CpalTableTag);
				tableTags.Add(ColrTableTag);
				tableTags.Add(CblcTableTag);
				tableTags.Add(CbdtTableTag);
				tableTags.Add(SvgTableTag);
			}

			if(this.includeKerning)
			{
				tableTags.Add(KernTableTag);
			}

			if(this.substitutionFeature1||this.substitutionFeature3||this.substitutionFeature2||this.substitutionFeature4||this.substitutionFeature5||this.substitutionFeature6||this.substitutionFeature7||this.substitutionFeature8)
			{
				tableTags.Add(GsubTableTag);
			}

			var result=new int[tableTags.Count];

			tableTags.CopyTo(result, 0);

			return result;
		}
	}
}
