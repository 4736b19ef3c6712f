/*
 * Gives typed access to an output intent dictionary, reading and writing its entries directly.
 * Most string properties wrap values in PdfCosString, and a null value is stored as null without
 * wrapping. The type maps /S names to an enum. The destination profile is held as an ICC colour
 * space. Built from that profile stream on load, it writes only the stream back when set.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Mivoza.Pdf;
using Mivoza.Pdf.NETStandard;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf
{
	/// <summary>
	/// Represents a PDF output intent.
	/// </summary>
	public class PdfOutputIntent
	{
		/// <summary>
		/// The dictionary every property reads and writes.
		/// </summary>
		private PdfCosDictionary _outputIntentDictionary;

		/// <summary>
		/// Colour space built around the /DestOutputProfile stream; null when the dictionary has
		/// none.
		/// </summary>
		private PdfIccColorSpace _colorSpace;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfOutputIntent"/> class.
		/// </summary>
		public PdfOutputIntent()
			: this(new PdfCosDictionaryContainer())
		{
			_outputIntentDictionary[PdfNames.Type] = PdfNames.OutputIntent;

			// The identifier setter rejects null and empty, so a new intent starts with a
			// non-empty value.
			OutputConditionIdentifier = "Custom";
		}

		internal PdfOutputIntent(PdfCosDictionary outputIntentDictionary)
		{
			_outputIntentDictionary = outputIntentDictionary;

			PdfCosDictionary destOutputProfile = _outputIntentDictionary[PdfNames.DestOutputProfile] as PdfCosDictionary;

			if (destOutputProfile != null)
			{
				// The profile stream is wrapped as [/ICCBased profile], the array form
				// PdfIccColorSpace takes.
				PdfCosArray iccArray = new PdfCosArray();

				iccArray.Add(PdfNames.ICCBased);
				iccArray.Add(destOutputProfile);

				_colorSpace = new PdfIccColorSpace(iccArray);
			}
		}

		internal PdfCosDictionary CosDictionary
		{
			get { return _outputIntentDictionary; }
			set { _outputIntentDictionary = value; }
		}

		/// <summary>
		/// Gets or sets the output intent dictionary type.
		/// </summary>
		public PdfOutputIntentType Type
		{
			get
			{
				PdfOutputIntentType type = PdfOutputIntentType.Unknown;

				// Any /S other than the two names below, or a missing one, reads as Unknown.
				string s = _outputIntentDictionary.GetValueOrDefault("/S", "");

				switch (s)
				{
					case "/GTS_PDFX":
						type = PdfOutputIntentType.PdfX;
						break;

					case "/GTS_PDFA1":
						type = PdfOutputIntentType.PdfA1;
						break;
				}

				return type;
			}

			set
			{
				// Unknown can't be written. Any value other than these three leaves /S as it was.
				if (value == PdfOutputIntentType.Unknown)
				{
					throw new ArgumentOutOfRangeException("Type", "Output intent type cannot be unknown.");
				}

				else if (value == PdfOutputIntentType.PdfX)
				{
					_outputIntentDictionary[PdfNames.S] = PdfNames.GTS_PDFX;
				}

				else if (value == PdfOutputIntentType.PdfA1)
				{
					_outputIntentDictionary[PdfNames.S] = PdfNames.GTS_PDFA1;
				}
			}
		}

		/// <summary>
		/// Gets or sets the output intent output condition.
		/// </summary>
		public string OutputCondition
		{
			get
			{
				return _outputIntentDictionary.GetValueOrDefault("/OutputCondition", null);
			}

			set
			{
				if (value == null)
				{
					_outputIntentDictionary[PdfNames.OutputCondition] = null;
				}

				else
				{
					_outputIntentDictionary[PdfNames.OutputCondition] = new PdfCosString(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the output intent output condition identifier.
		/// </summary>
		public string OutputConditionIdentifier
		{
			get
			{
				return _outputIntentDictionary.GetValueOrDefault("/OutputConditionIdentifier", null);
			}

			set
			{
				// Empty strings are rejected too, with the same ArgumentNullException as null.
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("OutputConditionIdentified");
				}

				_outputIntentDictionary[PdfNames.OutputConditionIdentifier] = new PdfCosString(value);
			}
		}

		/// <summary>
		/// Gets or sets the output intent registry name.
		/// </summary>
		public string RegistryName
		{
			get
			{
				return _outputIntentDictionary.GetValueOrDefault("/RegistryName", null);
			}

			set
			{
				if (value == null)
				{
					_outputIntentDictionary[PdfNames.RegistryName] = null;
				}

				else
				{
					_outputIntentDictionary[PdfNames.RegistryName] = new PdfCosString(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the output intent info.
		/// </summary>
		public string Info
		{
			get
			{
				return _outputIntentDictionary.GetValueOrDefault("/Info", null);
			}

			set
			{
				if (value == null)
				{
					_outputIntentDictionary[PdfNames.Info] = null;
				}

				else
				{
					_outputIntentDictionary[PdfNames.Info] = new PdfCosString(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the output intent destination output profile.
		/// </summary>
		public PdfIccColorSpace DestinationOutputProfile
		{
			get
			{
				return _colorSpace;
			}

			set
			{
				_colorSpace = value;

				if (_colorSpace == null)
				{
					_outputIntentDictionary[PdfNames.DestOutputProfile] = null;
				}

				else
				{
					// Element 1 of an ICCBased array is the profile stream, so the dictionary
					// keeps only the stream, the form the loading constructor reads back.
					_outputIntentDictionary[PdfNames.DestOutputProfile] = _colorSpace.CosArray[1];
				}
			}
		}
	}
}
