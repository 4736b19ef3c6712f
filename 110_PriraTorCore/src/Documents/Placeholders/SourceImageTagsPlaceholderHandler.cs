/*
 * Resolves TAG= placeholders by reading one tag from the current file of a source JPEG or TIFF
 * image. The tag name is looked up as an Exif id and the tag's raw data is formatted. Any TAG=
 * text that cannot be resolved gives ReplaceResult.Empty, while other text, or an exception, gives
 * null.
 */
using System;
using System.IO;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Exif;
using PriraTor.Images.Exif.Drarivan;
using PriraTor.Images.Windows.Exif;
using PriraTor.Placeholders;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Documents.Placeholders;

/// <summary>
/// Provides value replacement for image file tags (typically Exif).
/// </summary>
[UsedImplicitly]
public class SourceImageTagsPlaceholderHandler : IPlaceholderHandler
{
	private const string PLACEHOLDER_PREFIX = "TAG=";

	private readonly SourceFile _sourceFile;
	private readonly ILogger _logger;

	// NOTE If source_import_document is supplied, this should be the original source document (not current location), otherwise placeholders will point to work folders
	public SourceImageTagsPlaceholderHandler(ILogger logger, SourceFile source_file = null)
	{
		_logger = logger;
		_sourceFile = source_file;
	}

	public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
	{
		try
		{
			if (uppercase_placeholder_text.StartsWith(PLACEHOLDER_PREFIX))
			{
				if (_sourceFile != null)
				{
					// The type comes only from the file extension of CurrentLocation, and the file
					// must also exist.
					var imageType = ImageTypeConverter.FromExtension(Path.GetExtension(_sourceFile.CurrentLocation));
					if (imageType is PriraTorFileType.Jpeg or PriraTorFileType.Tiff &&
					    File.Exists(_sourceFile.CurrentLocation))
					{
						// Spaces are stripped from the original-case name, so TAG=Date Time looks
						// up DateTime.
						string tag_name = placeholder_text.Substring(PLACEHOLDER_PREFIX.Length).Replace(" ", string.Empty);
						var tagIdRetriever = new ImageTagIdRetriever();
						ExifTagId tag_id = tagIdRetriever.LookupId(tag_name);

						var imageTags = new ImageTags();
						// Tags are gathered from two sources on the same file, one of them a GPS
						// source.
						imageTags.Populate(new TagSourceCollection(new ImageTagsImageSource(_sourceFile.CurrentLocation, 1, new ImagXpressFactory(ExternalLicensingProxy.Instance)), new GpsImageTagsImageSource(_sourceFile.CurrentLocation, 1)));

						// A null here means the tag is absent, which leads to the empty result
						// below.
						ImageTag tag = imageTags.GetTag((int)tag_id, -1);
						if (tag != null)
						{
							var tagValueFormatter = new ImageTagValueFormatter();
							return new()
							       {
								       Value = tagValueFormatter.FormatValue(tag_id, tag.TagType, tag.RawData)
							       };
						}
					}
				}
				// invalid/not present image tag, or unsupported image type
				return ReplaceResult.Empty;
			}
		}
		catch (Exception ex)
		{
			// Logged exceptions fall through to the null return.
			_logger.LogError("{ex}", ex);
		}

		return null;
	}
}
