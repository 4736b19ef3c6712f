/*
 * Wraps a separation info dictionary. On load it turns the /Pages entries into page indices
 * through the page context and builds the colour space from /ColorSpace. The device colorant is
 * read and written as either a PDF name or a string, depending on a leading slash. The colour
 * space setter writes through to the dictionary.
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
	/// Represents a PDF separation information.
	/// </summary>
	public class PdfSeparationInfo
	{
		private PdfCosDictionary _separationInfoDictionary;

		/// <summary>
		/// Page indices; null after the public constructor until Pages is set.
		/// </summary>
		private int[] _pages;

		private PdfColorSpace _colorSpace;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSeparationInfo"/> class.
		/// </summary>
		public PdfSeparationInfo()
		{
			_separationInfoDictionary = new PdfCosDictionary();

			_separationInfoDictionary["/DeviceColorant"] = new PdfCosName("/Black");
		}

		internal PdfSeparationInfo(PdfCosDictionary separationInfoDictionary, PageContext pageContext)
		{
			_separationInfoDictionary = separationInfoDictionary;

			PdfCosArray pages = separationInfoDictionary[PdfNames.Pages] as PdfCosArray;

			// Loading needs /Pages to be an array; without one, reading Length throws.
			_pages = new int[pages.Length];

			for (int i = 0; i < _pages.Length; ++i)
			{
				long objectNumber = -1;

				PdfCosIndirectReference reference = pages[i] as PdfCosIndirectReference;

				if (reference != null)
				{
					objectNumber = reference.ObjectNumber;
				}

				else
				{
					PdfCosDictionaryContainer container = pages[i] as PdfCosDictionaryContainer;

					if (container != null)
					{
						objectNumber = container.OriginalObjectNumber;
					}
				}

				// An entry that is neither an indirect reference nor a dictionary container keeps
				// -1, stored as is without lookup.
				if (objectNumber != -1)
				{
					objectNumber = pageContext.GetPageIndex(objectNumber);
				}

				_pages[i] = (int)objectNumber;
			}

			PdfCosArray colorSpace = separationInfoDictionary[PdfNames.ColorSpace] as PdfCosArray;

			if (colorSpace != null)
			{
				_colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpace);
			}
		}

		internal PdfCosDictionary CosDictionary
		{
			get { return _separationInfoDictionary; }
			set { _separationInfoDictionary = value; }
		}

		/// <summary>
		/// Gets or sets the separation information pages.
		/// </summary>
		public int[] Pages
		{
			get
			{
				return _pages;
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Pages", "Pages cannot be null.");
				}

				_pages = value;
			}
		}

		/// <summary>
		/// Gets or sets the separation information device colorant.
		/// </summary>
		public string DeviceColorant
		{
			get
			{
				string deviceColorant = _separationInfoDictionary.GetValueOrDefault("/DeviceColorant", "");

				if (deviceColorant.Length > 0)
				{
					// A name value loses its leading slash and passes through
					// EditorInfo.ResolveNameUse; a string value is returned unchanged.
					if (deviceColorant[0] == '/')
					{
						deviceColorant = deviceColorant.Substring(1);
						deviceColorant = EditorInfo.ResolveNameUse(deviceColorant);
					}
				}

				return deviceColorant;
			}

			set
			{
				if (string.IsNullOrEmpty(value))
				{
					throw new ArgumentNullException("DeviceColorant", "DeviceColorant cannot be null or empty.");
				}

				// Example: "/Black" is stored as a name, while "Black" is stored as a string.
				if (value.StartsWith("/"))
				{
					_separationInfoDictionary["/DeviceColorant"] = new PdfCosName(value);
				}

				else
				{
					_separationInfoDictionary["/DeviceColorant"] = new PdfCosString(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the separation information colorspace.
		/// </summary>
		public PdfColorSpace ColorSpace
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
					// Null removes the /ColorSpace key entirely instead of storing a null value.
					_separationInfoDictionary.RemoveValue("/ColorSpace");
				}

				else
				{
					_separationInfoDictionary[PdfNames.ColorSpace] = value.CosObject;
				}
			}
		}
	}
}
