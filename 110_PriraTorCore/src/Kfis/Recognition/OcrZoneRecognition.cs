/*
 * Builds a word filter for OCR zones from a field's OCR character-height limits and runs
 * recognised words through it. Unlike the ICR variant, only the space character is exempt from the
 * height check.
 */
using System;
using System.Collections.Generic;
using PriraTor.Configuration.Models;
using PriraTor.Drawing;
using PriraTor.Recognition.Text;

namespace PriraTor.Core.Kfis.Recognition
{
	internal class OcrZoneRecognition
	{
		private KfiFieldConfiguration _field;
		private DoublePoint _resolutionResize;

		public OcrZoneRecognition(KfiFieldConfiguration field, DoublePoint resolution_resize)
		{
			_field = field;
			_resolutionResize = resolution_resize;
		}

		private RecognitionWordFilterOptions GetWordFilterOptions()
		{
			var min_height = _field.OcrMinimumCharacterHeight;
			var max_height = _field.OcrMaximumCharacterHeight;

			// Heights are divided by the vertical resize factor when it is positive, so a minimum
			// of 20 with factor 2 becomes 10; otherwise the configured values pass through.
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
				SkipHeightFilterOnCharacters = new[] {' '}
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
