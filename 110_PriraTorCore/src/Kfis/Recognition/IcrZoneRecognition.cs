/*
 * Builds a word filter for ICR zones from a field's ICR character-height limits, rescales them for
 * the page resolution, and runs the recognised words through it. Characters listed in
 * RecognitionWordFilterOptions.PUNCTUATION_CHARACTERS are exempt from the height check.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Kfis.Recognition
{
	internal class IcrZoneRecognition
	{
		private KfiFieldConfiguration _field;
		private DoublePoint _resolutionResize;

		public IcrZoneRecognition(KfiFieldConfiguration field, DoublePoint resolution_resize)
		{
			_field = field;
			_resolutionResize = resolution_resize;
		}

		private RecognitionWordFilterOptions GetWordFilterOptions()
		{
			var min_height = _field.IcrMinimumCharacterHeight;
			var max_height = _field.IcrMaximumCharacterHeight;

			// A Y factor of zero or less leaves the configured heights unscaled; otherwise both
			// are divided by it, and Convert.ToInt32 rounds half to even, so 12 / 8 = 1.5 becomes
			// 2.
			if (_resolutionResize.Y > 0)
			{
				min_height = Convert.ToInt32(Convert.ToDouble(min_height) / _resolutionResize.Y);
				max_height = Convert.ToInt32(Convert.ToDouble(max_height) / _resolutionResize.Y);
			}

			return new RecognitionWordFilterOptions
			{
				ReturnLargestCharacter = _field.OcrReturnLargestCharacter,
				MinimumCharacterHeight = min_height,
				MaximumCharacterHeight = max_height,
				SkipHeightFilterOnCharacters = RecognitionWordFilterOptions.PUNCTUATION_CHARACTERS
			};
		}

		public IReadOnlyList<RecognitionWord> FilterWords(
			IReadOnlyList<RecognitionWord> recognition_words)
		{

			var filter = new RecognitionWordFilter(GetWordFilterOptions());
			return filter.Filter(recognition_words);
		}


	}
}
