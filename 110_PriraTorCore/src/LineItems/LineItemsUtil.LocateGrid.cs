/*
 * Finds a table (grid) on an OCR'd page, fixes its rows and columns, optionally re-reads weak
 * text, and returns whether a usable grid was found. LocateGrid merges any PDF text words into the
 * OCR words and sorts them. It picks the best header-row candidate by its input-document match,
 * then finds rows and columns. Unless PDF words were merged, it can re-OCR the grid area and
 * re-read low-confidence words to raise character confidences. It then rebuilds the page words,
 * refreshes cell contents and may merge orphan rows. LetterCentreDistance ranks re-read letters by
 * how close their centres are.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using Drarivan.ImagXpressSdk;
using PriraTor.Configuration.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Extensions;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Pdf;
using PriraTor.Core.Recognition.Text;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Core.Text;
using PriraTor.Images.Drarivan;
using PriraTor.Kfis.Models;
using PriraTor.Ocr;
using PriraTor.Ocr.ImageGear;
using PriraTor.Recognition.SmartZone;
using PriraTor.Recognition.SmartZone.Ocr;
using PriraTor.Recognition.SmartZone.Text;
using PriraTor.Recognition.SmartZone.Ocr.ImageGear;
using PriraTor.Recognition.Text;
using Microsoft.Extensions.Logging;
using PriraTor.Drawing.Extensions;

namespace PriraTor.Core.LineItems;

public static partial class LineItemsUtil
{
	/// <summary>
	/// Squared distance between the centres of two letters' areas (re-read letters that overlap a
	/// low-confidence letter are narrowed to the nearest).
	/// </summary>
	private static long LetterCentreDistance(RecognitionLetter a, RecognitionLetter b)
	{
		// Centres use integer halving, and the deltas are widened to long before squaring.
		// Example: a at left 0, top 0, 10x10 has centre (5,5); b at left 6, top 8, 4x4 has centre
		// (8,10); the result is 9 + 25 = 34.
		long dx = (a.Area.Left + a.Area.Width / 2) - (b.Area.Left + b.Area.Width / 2);
		long dy = (a.Area.Top + a.Area.Height / 2) - (b.Area.Top + b.Area.Height / 2);
		return dx * dx + dy * dy;
	}

	/// <summary>
	/// Returns false when no grid words remain or columns cannot be located, and true otherwise.
	/// grid_recognition_results is passed by ref because the chosen header-row candidate replaces
	/// the caller's object.
	/// </summary>
	internal static bool LocateGrid(KfiContext kfi_context, KfiFieldContext field_context,
		IGridProfileManager profile_manager, ZonalPageSummary page_summary, ref GridRecognitionResults grid_recognition_results,
		RecognitionWord[] page_words, List<RecognitionWord> pdf_words, int ocr_confidence_threshold, string[] header_keywords,
		Rectangle zone_rect, List<GridInputDocumentConfiguration> input_documents, bool specific_match,
		ImagXpress imagxpress, ImageOcrRecognition image_gear, OcrRecognitionOptions recognition_options,
		GridPagePositions page_position, GridProcessingTable previous_grid_page, bool using_imagegear_ocr, ILogger logger)
	{
		var field_configuration = field_context.FieldConfiguration;
		grid_recognition_results.ConfidenceThreshold = ocr_confidence_threshold;
		// This flag also controls later work: with merged PDF words, all secondary OCR below is
		// skipped.
		var merged_pdf_words = pdf_words != null && pdf_words.Count > 0;
		if (merged_pdf_words)
		{
			page_words = PdfText.MergeOcrAndPdfRecognitionWords(page_words, pdf_words, logger).ToArray();
		}

		grid_recognition_results.PageWords =
			page_words ?? Array.Empty<RecognitionWord>();
		grid_recognition_results.ZoneRect = zone_rect;
		grid_recognition_results.MatchedInputDocument = GridInputDocumentResult.EmptyResult();

		// With no page words, the header search is skipped and the column check below decides the
		// result.
		if (grid_recognition_results.PageWords.Length != 0)
		{
			page_words = RemoveBlankOcrWords(grid_recognition_results.PageWords, logger);
			logger.LogInformation("Sorting OCR Results");
			// When comparing a's top-left with b's bottom-left gives a tie, the left edges decide
			// the order.
			Array.Sort(page_words, (a, b) =>
			{
				var diff = a.Area.TopLeft().CompareTo(b.Area.BottomLeft());
				return diff == 0 ? a.Area.Left.CompareTo(b.Area.Left) : diff;
			});

			grid_recognition_results.PageWords = page_words;

			var known_grid_pages = new List<GridPageStats>();
			var header_detection_succeeded = false;
			if (specific_match)
			{
				// Page statistics count only when that page kind has been processed before. A
				// Middle page's stats are inserted ahead of Last's. For a Middle|Last page with
				// both processed, the list is [Middle, Last].
				if ((page_position & GridPagePositions.Last) == GridPagePositions.Last &&
				    input_documents[0].LastPageStats.ProcessedCount > 0)
				{
					known_grid_pages.Add(input_documents[0].LastPageStats);
				}

				if ((page_position & GridPagePositions.Middle) == GridPagePositions.Middle &&
				    input_documents[0].MiddlePageStats.ProcessedCount > 0)
				{
					known_grid_pages.Insert(0, input_documents[0].MiddlePageStats);
				}

				// First-page stats are used for an exact First page, or as a fallback when neither
				// Middle nor Last supplied any.
				if (page_position == GridPagePositions.First || known_grid_pages.Count == 0)
				{
					if (input_documents[0].FirstPageStats.ProcessedCount > 0)
					{
						known_grid_pages.Insert(0, input_documents[0].FirstPageStats);
					}
				}

				if (known_grid_pages.Count > 0)
				{
					// This is true when any known page had a header. With no known stats it is
					// true only when a previous page exists and had no header; a null previous
					// page gives false.
					header_detection_succeeded =
						known_grid_pages.Any(i => i.ProcessedCount > 0 && i.IsHeaderlessGrid == false);
				}
				else
				{
					header_detection_succeeded = !(previous_grid_page?.HasHeader ?? true);
				}
			}

			var grid_result_list = new List<GridRecognitionResults>();
			if (header_detection_succeeded && !grid_recognition_results.UserSpecifiedZone)
			{
				grid_recognition_results.SearchingForHeaderlessGrid =
					LocateHeadlessGridArea(grid_recognition_results, known_grid_pages, previous_grid_page, logger);
			}

			grid_result_list = LocateGridsUsingHeaderRow(grid_recognition_results, header_keywords, input_documents, logger);
			if (grid_result_list.Count > 0)
			{
				var set_match_list = new List<GridRecognitionResults>();
				foreach (var grid in grid_result_list)
				{
					//Try and identify the InputDocument zone for the header row result
					if (input_documents.Count > 0 && grid.HeaderWordCount > 0)
					{
						var match_input_doc = MatchHeaderToInputDocument(grid, 60, input_documents, logger);
						// With no header match during a headerless search on a specific match, the
						// first input document is linked and the grid is marked headerless.
						if (match_input_doc.isEmpty && grid_recognition_results.SearchingForHeaderlessGrid && specific_match)
						{
							match_input_doc.DocumentLink = new GridDocumentLink(input_documents.First().Uid,
								input_documents.First().Name);
							grid.HasHeader = false;
						}

						if (!match_input_doc.isEmpty)
						{
							grid.MatchedInputDocument = match_input_doc;
							// A full-confidence match ends the search at once and replaces any
							// earlier partial matches.
							if (match_input_doc.Confidence == 100)
							{
								//Stop and use this as neither we can get any better.
								set_match_list = new List<GridRecognitionResults>{grid};
								break;
							}
							else
							{
								set_match_list.Add(grid);
							}
						}
					}
				}

				if (set_match_list.Count > 0)
				{
					// OrderByDescending is stable, so among equal confidences the earliest
					// candidate wins. With no input-document match at all, the first header-row
					// result is used.
					grid_recognition_results = set_match_list.OrderByDescending(i => i.MatchedInputDocument.Confidence)
						.First();
				}
				else
				{
					grid_recognition_results = grid_result_list.First();
				}

				var bottom_whitespace = field_configuration?.GridBottomWhitespace ?? 1.5m;
				// When rows are found, the header rectangle takes the grid's left, top and right
				// edges and keeps its own bottom.
				if (LocateGridRows(profile_manager, grid_recognition_results, zone_rect.Width - 1, bottom_whitespace, logger))
				{
					grid_recognition_results.HeaderDimensions = Rectangle.FromLTRB(
						grid_recognition_results.GridDimensions.Left, grid_recognition_results.GridDimensions.Top,
						grid_recognition_results.GridDimensions.Right, grid_recognition_results.HeaderDimensions.Bottom);
				}
			}
		}

		if (grid_recognition_results.GridWords == null || grid_recognition_results.GridWords.Length == 0 ||
		    !LocateColumns(profile_manager, grid_recognition_results,
			    grid_recognition_results.GridZoneSpecified & specific_match, input_documents.FirstOrDefault(), logger))
		{
			return false;
		}

		if (grid_recognition_results.GridWords != null && grid_recognition_results.GridWords.Length != 0)
		{
			GridInputDocumentConfiguration matched_input_document = null;
			if (field_configuration.GridInputDocuments.Count > 0 && grid_recognition_results.HeaderWordCount > 0)
			{
				var match_input_doc = grid_recognition_results.MatchedInputDocument;
				if (!match_input_doc.isEmpty)
				{
					matched_input_document = field_configuration.GridInputDocuments.FindItem(match_input_doc.DocumentLink, logger);
					logger.LogInformation($"Input Document found ({match_input_doc.DocumentLink}) '{matched_input_document?.Name}' conf {match_input_doc.Confidence:0.0}%");
				}
				else
				{
					logger.LogWarning("Set match not found");
					grid_recognition_results.MatchedInputDocument = GridInputDocumentResult.EmptyResult();
				}
			}
			else
			{
				grid_recognition_results.MatchedInputDocument = GridInputDocumentResult.EmptyResult();
			}

			//Check for PDF Words then ignore any enhancements
			//This should be done with Actual grids that do supper well during OCR.
			if (!merged_pdf_words)
			{
				ImageX current_image = null;
				try
				{
					//Now we have the table boundaries we need to check if we need to re-recognise
					var apply_secondary_recognition = using_imagegear_ocr &&
					                                  !grid_recognition_results.UserSpecifiedZone &&
					                                  field_configuration.GridSearchArea == DiscoveryAreas.Full;
					if (field_configuration.GridSecondaryOcrFlags != SecondaryOcrFlags.Off ||
					    apply_secondary_recognition)
					{
						logger.LogInformation("Attempting to improve OCR Results");
					}

					var grid_rect = grid_recognition_results.GridDimensions;
					if (apply_secondary_recognition)
					{
						ApplyZoneImageEnhancements(kfi_context, field_context, page_summary, grid_rect,
							imagxpress, logger, out current_image);
						// A null OCR result becomes an empty array, so the later steps run on no
						// words rather than failing.
						page_words = image_gear.PerformOcrRecognitionOnImageXDestructive(imagxpress, current_image,
							           recognition_options) ??
						             Array.Empty<RecognitionWord>();
						page_words = RemoveBlankOcrWords(page_words, logger);
						// Results from the grid crop are shifted by the grid rectangle's origin so
						// they line up with the first-pass page coordinates.
						page_words.ToList().ForEach(i => i.Area.Offset(grid_rect.Left, grid_rect.Top));
					}

					//Check if we can improve the results...
					if (field_configuration.GridSecondaryOcrFlags != SecondaryOcrFlags.Off)
					{
						var timer = new Stopwatch();
						timer.Start();
						var update_count = 0;
						var word_count = 0;
						var total_letter_count = 0;
						var update_char_count = 0;
						var char_count = 0;
						var extra_match = 0;
						// A threshold of zero or less becomes 100, so every word with confidence
						// up to 100 is re-read.
						var reocr_confidence_threshold = (grid_recognition_results.ConfidenceThreshold > 0)
							? grid_recognition_results.ConfidenceThreshold
							: 100;

						// calculating the Zone size is quick compared to doing repeating 
						// the recognition for each individual Zone found below
						var size_calculator = new SmartZoneRecognitionLimits();
						var image_info = new ImageInfoFromFile(imagxpress, page_summary.PageReference).Query();
						foreach (var ocr_word in page_words.Where(i => i.Confidence <= reocr_confidence_threshold))
						{
							word_count++;
							total_letter_count += ocr_word.Letters.Count;
							var prev_confidence_value = ocr_word.Confidence;
							logger.LogInformation(
								$"Re-processing low confidence word '{ocr_word.Text}' {prev_confidence_value}%");
							var repair_zone = ocr_word.Area;
							// Zones too small for the recognition limits are skipped without any
							// image work.
							if (ZoneIsUndersized(size_calculator, image_info, repair_zone, logger))
							{
								continue;
							}

							// The previous zone image is disposed before the out parameter
							// replaces it. The finally block disposes the last one.
							current_image?.Dispose();
							ApplyZoneImageEnhancements(kfi_context, field_context, page_summary,
								repair_zone, imagxpress, logger,
								out current_image);
							using (var repair_ocr =
							           new SmartZoneOcr(logger, SmartZoneOcrEngineFactory.Instance))
							{
								var repair_options = new SmartZoneOcrOptions
								{
									LanguageNames = new[] {"English"},
									MultipleTextLines = true,
									DetectSpaces = true,
									CharacterFilters = SmartZoneCharacterFilters.AlphaNumericUppercase,
									RecognitionFieldType = SmartZoneFieldTypes.TextBlock
								};
								try
								{
									IReadOnlyList<RecognitionWord> repair_results;
									int new_letter_count;
									// Recognition runs on a copy, and the using block disposes
									// that copy, leaving current_image itself unchanged.
									using (var clone_image = current_image.Copy())
									{
										var new_image = SmartZoneImage.FromImageX(clone_image);
										repair_results = repair_ocr.RecogniseText(new_image, repair_options);
										repair_results = new SecondaryOcr().FilterWords(repair_results);
										logger.LogInformation(
											$"New results '{string.Join(" ", repair_results.Select(i => i.Text))}'");
									}

									repair_results.ToList().ForEach(i =>
										i.Area.Offset(repair_zone.Left, repair_zone.Top));
									new_letter_count = repair_results.Sum(i => i.Letters.Count);
									// A letter-count mismatch is only logged, and matching still
									// proceeds letter by letter.
									if (new_letter_count != ocr_word.Letters.Count)
									{
										logger.LogInformation(
											$"New character count {new_letter_count} does not match the existing character count {ocr_word.Letters.Count}");
									}

									if (new_letter_count > 0)
									{
										var new_char_updates_count = 0;
										// Only non-letter characters at or below the threshold are
										// candidates. Only their confidence can change; the
										// recognised character itself is never replaced.
										foreach (var ocr_char in ocr_word.Letters.Where(i =>
											         i.Confidence <= reocr_confidence_threshold &&
											         char.IsLetter(i.Character) == false))
										{
											char_count++;
											var matches = repair_results.SelectMany(i => i.Letters)
												.Where(i => i.Area.IntersectsWith(ocr_char.Area)).ToList();

											if (matches.Count > 0)
											{
												if (matches.Count > 1)
												{
													// Ties at the same minimum distance leave several
													// matches, which are only logged and not applied.
													var min_distance = matches.Min(i => LetterCentreDistance(i, ocr_char));
													matches = matches.Where(i => LetterCentreDistance(i, ocr_char) == min_distance)
														.ToList();
												}

												if (matches.Count == 1)
												{
													var matched_result = matches.First();
													// Confidence is only ever raised. A lower re-read
													// value leaves the original untouched.
													if (matched_result.Confidence > ocr_char.Confidence)
													{
														logger.LogInformation(
															$"Improved confidence for low confidence character '{ocr_char.Character}' from {ocr_char.Confidence}% to {matched_result.Confidence}% (L{ocr_char.Area.Left}, T{ocr_char.Area.Top}, R{ocr_char.Area.Right}, B{ocr_char.Area.Bottom})");
														ocr_char.Confidence = matched_result.Confidence;
														new_char_updates_count++;
													}
												}
												else
												{
													matches.ForEach(i =>
														logger.LogInformation(
															$"- {i.Character}={i.Confidence}% (L{i.Area.Left}, T{i.Area.Top}, R{i.Area.Right}, B{i.Area.Bottom})"));
												}
											}
											else
											{
												logger.LogInformation(
													$"Unable to find match for low confidence character '{ocr_char.Character}' {ocr_char.Confidence}% (L{ocr_char.Area.Left}, T{ocr_char.Area.Top}, R{ocr_char.Area.Right}, B{ocr_char.Area.Bottom})");
											}
										}

										if (new_char_updates_count > 0)
										{
											// The cache is cleared after letter confidences change
											// and before the word's Confidence is logged and
											// compared.
											ocr_word.ClearCache();
											logger.LogInformation(
												$"Improved low confidence word '{ocr_word.Text}' from {prev_confidence_value}% to {ocr_word.Confidence}%");
											update_char_count += new_char_updates_count;
											update_count++;
											// Counted only if the word now exceeds the configured
											// threshold, not the defaulted re-OCR threshold.
											if (ocr_word.Confidence > grid_recognition_results.ConfidenceThreshold)
											{
												extra_match++;
											}
										}
										else
										{
											logger.LogInformation(
												$"Unable to improve low confidence word '{ocr_word.Text}' {ocr_word.Confidence}%");
										}
									}
									else
									{
										logger.LogInformation(
											$"Unable match any low confidence characters due to empty results");
									}
								}
								catch (Exception er)
								{
									logger.LogError("{ex}", er);
								}
							}
						}

						timer.Stop();
						if (word_count > 0)
						{
							// Rates are percentages of all current words. For example, 12 re-read
							// words out of 240 gives 5%.
							var words_rate = Convert.ToDouble(word_count) /
							                 Convert.ToDouble(page_words.Count()) * 100;
							logger.LogInformation(
								$"Reprocessed {word_count} low confidence words out of {page_words.Count()} words within the grid ({words_rate:0.#}%)");
							var original_char_count = page_words.Sum(i => i.Letters.Count);
							var characters_rate =
								Convert.ToDouble(char_count) / Convert.ToDouble(original_char_count) * 100;
							logger.LogInformation(
								$"Reprocessed {char_count} low confidence characters out of {original_char_count} characters within the grid ({characters_rate:0.#}%)");
							logger.LogInformation($"Improved {update_count} words");
							logger.LogInformation($"Improved {update_char_count} characters");
							logger.LogInformation($"{extra_match} extra words now meet the confidence threshold");
							logger.LogInformation($"Reprocessing took {timer.Elapsed.TotalSeconds:0.#} seconds");
						}
						else if (page_words.Any())
						{
							logger.LogInformation(
								$"Not reprocessing results as all {page_words.Count()} grid words have a confidence higher that meets the threshold of {grid_recognition_results.ConfidenceThreshold}%");
						}
						else
						{
							logger.LogInformation("Not reprocessing results as no grid words found");
						}
					}

					if (field_configuration.GridSecondaryOcrFlags != SecondaryOcrFlags.Off ||
					    (!grid_recognition_results.UserSpecifiedZone &&
					     field_configuration.GridSearchArea == DiscoveryAreas.Full))
					{
						if (grid_recognition_results.HasHeader && grid_recognition_results.HeaderDimensions.Height > 0 &&
						    grid_recognition_results.HeaderDimensions.Width > 0)
						{
							//Extra to keep higher confidence on 1st pass not sub image larger
							var header_rect = grid_recognition_results.HeaderDimensions;
							// first_pass draws on the stored page words and second_pass on the
							// re-recognised words. Both keep words lying inside the header
							// rectangle whose vertical midpoint is below the header top.
							var first_pass = grid_recognition_results.PageWords.Where(i =>
								(int) Math.Floor(i.Area.VerticalRange().Mean()) > header_rect.Top &&
								header_rect.Contains(i.Area));
							var second_pass = page_words.Where(i =>
								(int) Math.Floor(i.Area.VerticalRange().Mean()) > header_rect.Top &&
								header_rect.Contains(i.Area));
							// Words outside the header band are taken from the second pass,
							// so only the header band itself is replaced by first-pass words.
							if (first_pass.Count(i => i.Confidence > 50) > second_pass.Count(i => i.Confidence > 50))
							{
								logger.LogInformation("Keeping higher confidence header from first run");
								page_words = first_pass.Concat(
									page_words.Where(i =>
										!((int) Math.Floor(i.Area.VerticalRange().Mean()) > header_rect.Top &&
										  header_rect.Contains(i.Area)))).ToArray();
							}
						}

						// Only when the grid was re-recognised are first-pass words whose midpoint
						// is at or above the grid top put back in front. Otherwise only the
						// current words remain.
						page_words = grid_recognition_results.PageWords.Where(i => apply_secondary_recognition &&
							(int) Math.Floor(i.Area.VerticalRange().Mean()) <= grid_rect.Top).Concat(
							page_words).ToArray();
						// The re-sort has no left-edge tie-break. The cells are then refreshed
						// from the new word set.
						Array.Sort(page_words, (a, b) => a.Area.TopLeft().CompareTo(b.Area.BottomLeft()));
						grid_recognition_results.PageWords = page_words;
						grid_recognition_results.RefreshCellContents(true);
						logger.LogInformation("OCR result improvement completed");
					}
				}
				finally
				{
					current_image?.Dispose();
				}
			}

			// Without a matched input document the mode defaults to Scanagent. Because && binds
			// tighter than ||, orphan rows merge when the mode is Enabled, or when it is Scanagent
			// and the field allows auto-merging orphans.
			var automerge_mode = matched_input_document?.AutoMergeTemplateMode ?? GridAutoMergeTemplateMode.Scanagent;
			if (automerge_mode == GridAutoMergeTemplateMode.Enabled ||
			    automerge_mode == GridAutoMergeTemplateMode.Scanagent && field_configuration.AutoMergeOrphans)
			{
				OrphanRowMerger.Merge(grid_recognition_results, matched_input_document, logger);
			}

			//Debug
			DebugGrid(grid_recognition_results, logger);
		}

		return true;
	}
}
