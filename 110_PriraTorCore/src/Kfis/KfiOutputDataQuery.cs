/*
 * Builds the output snapshot of a processed KFI: one entry per OMR group, then one per field. Each
 * entry combines configuration, processing state and output values read at the same index, so the
 * output lists must line up with the context's group, group state, configuration and field lists.
 * A single bounds converter is shared by all fields and grid rows.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Kfis;
using PriraTor.Kfis.Output;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis;

public class KfiOutputDataQuery(
	ILogger logger,
	KfiContext kfi_context,
	KfiOutput kfi_output) : IKfiOutputDataQuery
{
	private readonly ILogger _logger = logger;
	private readonly KfiContext _kfiContext = kfi_context;
	private readonly KfiOutput _kfiOutput = kfi_output;

	private readonly RecognitionBoundsConvert _recognitionBoundsConvert = new(kfi_context, logger);


	public KfiOutputData Query()
	{
		// The lists are sized from the output counts, so the context's lists must hold at least as
		// many entries.
		List<KfiGroupOutputData> groupsOutput = new List<KfiGroupOutputData>(_kfiOutput.Groups!.Count);
		for (int i = 0; i < _kfiOutput.Groups.Count; ++i)
		{
			groupsOutput.Add(this.ExtractGroup(i));
		}

		List<KfiFieldOutputData> fieldsOutput = new List<KfiFieldOutputData>(_kfiOutput.Fields.Count);
		for (int i = 0; i < _kfiOutput.Fields.Count; ++i)
		{
			fieldsOutput.Add(this.ExtractField(i));
		}

		return new KfiOutputData
		{
			Groups = groupsOutput,
			Fields = fieldsOutput
		};
	}

	private KfiFieldOutputData ExtractField(int field_index)
	{
		var fieldContext = _kfiContext.Fields[field_index];
		var fieldState = _kfiContext.Fields[field_index].State;
		var fieldConfig = _kfiContext.Fields[field_index].FieldConfiguration;
		var fieldOutput = _kfiOutput.Fields[field_index];

		// HasError is false when the exception list is null or empty, and ErrorMessages stays null
		// when that list is null.
		var fieldOutputData = new KfiFieldOutputData
		{
			Index = field_index,
			Name = fieldConfig.Name,
			PageNumber = fieldState.ZonePageNumber,
			RecognitionBounds = _recognitionBoundsConvert.ToInchesOrNull(fieldContext),
			Value = fieldOutput.OutputValue,
			HasError = fieldState.Exceptions?.Any() ?? false,
			ErrorMessages = fieldState.Exceptions?.Select(x => x.Message).ToArray()
		};

		if (fieldConfig.IsGrid)
		{
			// A grid result that is missing or is not a GridDocument yields an empty list of grid
			// lines instead of null.
			var griddoc = fieldOutput.GridResult?.GridTables as LineItems.GridDocument;
			fieldOutputData.GridLines = griddoc?.OutputRowInfos(_recognitionBoundsConvert)
									?? [];

		}
		else if (fieldConfig.RecognitionType != RecognitionTypes.None)
		{
			switch (fieldConfig.RecognitionType)
			{
				// Text recognition types report confidence, OMR reports its fill and a hit/miss
				// status, and other types add nothing.
				case RecognitionTypes.Ocr:
				case RecognitionTypes.Icr:
				case RecognitionTypes.ImgXMicr:
				case RecognitionTypes.Discovery:
					fieldOutputData.RecognitionConfidence = fieldOutput.RecognitionConfidence;
					break;

				case RecognitionTypes.Omr:
					fieldOutputData.FillPercentage = fieldOutput.ZoneFillPercentage;
					fieldOutputData.HasQuestionableFill = fieldState.HasQuestionableFill;

					// Nulls compare as empty, so a null output matches an empty HitValue. Hit wins
					// over NA and Miss. The NA check runs only when an NA value is configured, and
					// a match leaves the switch early. If nothing matches, OmrStatus keeps its
					// default.
					if (string.Equals(fieldOutput.OutputValue ?? string.Empty, fieldConfig.HitValue ?? string.Empty))
					{
						fieldOutputData.OmrStatus = OmrStatus.Hit;
					}
					else
					{
						if (!string.IsNullOrEmpty(fieldConfig.NAValue))
						{
							if (string.Equals(fieldOutput.OutputValue ?? string.Empty, fieldConfig.NAValue ?? string.Empty))
							{
								fieldOutputData.OmrStatus = OmrStatus.NotApplicable;
								break;
							}
						}

						if (string.Equals(fieldOutput.OutputValue ?? string.Empty, fieldConfig.MissValue ?? string.Empty))
						{
							fieldOutputData.OmrStatus = OmrStatus.Miss;
						}
					}

					break;
			}
		}

		return fieldOutputData;
	}

	private KfiGroupOutputData ExtractGroup(int group_index)
	{
		var groupState = _kfiContext.Groups[group_index];
		var groupProcState = _kfiContext.State.Groups[group_index];
		var groupConfig = _kfiContext.KfiConfiguration.OmrGroups[group_index];
		var groupOutput = _kfiOutput.Groups[group_index];

		// Hit values are derived from the group's configuration together with the full field
		// output list.
		var groupQuery = new PriraTor.Kfis.GroupOutputQuery(_logger, _kfiContext.KfiConfiguration, groupConfig, groupOutput, _kfiOutput.Fields);

		var groupOutputData = new KfiGroupOutputData
		{
			Index = group_index,
			Name = groupState.Name,
			PageNumber = groupConfig.GroupZonePageNumber,
			ZoneRectangleInPixels = null,
			ZoneRectangleInInches = null,
			Hits = groupQuery.GroupHitValues(),
			HasError = groupProcState.Exceptions?.Any() ?? false,
			ErrorMessages = groupProcState.Exceptions?.Select(x => x.Message).ToArray()
		};

		return groupOutputData;
	}
}
