/*
 * Wraps a PDF media rendition dictionary (Type /Rendition, S /MR) and exposes its entries as
 * properties that read and write that dictionary directly. The clip object goes under /C. The
 * show-controls flag and the duration sit in nested /P then /BE dictionaries, which the setters
 * create only when needed. Getters fall back to defaults when a nested level is missing. The flag
 * and duration setters compare against the current getter value and write nothing when it is
 * unchanged.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class BuilderManager
	{
		/// <summary>
		/// Backing dictionary that every property reads and writes; ListStore hands out this same
		/// instance.
		/// </summary>
		private PdfCosDictionaryContainer captionHandle;
		/// <summary>
		/// QuoteVector returns this field rather than reading /C back, so a wrapper built on an
		/// existing dictionary reports null until it is assigned.
		/// </summary>
		private ToolboxToken lastColor;

		/// <summary>
		/// Setting GenerateAction to false on the fresh dictionary writes nothing, because the
		/// getter already returns false and the setter only acts on a change.
		/// </summary>
		internal BuilderManager() : this(new PdfCosDictionaryContainer())
		{
			captionHandle[PdfNames.Type] = PdfNames.Rendition;
			captionHandle[PdfNames.S] = PdfNames.MR;
			QuoteVector = new ToolboxToken();
			GenerateAction = false;
		}
		/// <summary>
		/// Adds no entries, so a caller-supplied dictionary is used as it stands.
		/// </summary>
		internal BuilderManager(PdfCosDictionaryContainer captionHandle)
		{
			this.captionHandle = captionHandle;
		}
		internal PdfCosDictionaryContainer ListStore
		{
			get
			{
				return captionHandle;
			}
		}
		internal string FindEditor
		{
			get
			{
				return captionHandle.EnableReference("/N", "");
			}
			set
			{
				if (value != null)
				{
					captionHandle[PdfNames.N] = new PdfCosString(value);
				}
				else
				{
					// Assigning null stores null under /N rather than an empty string.
					captionHandle[PdfNames.N] = null;
				}
			}
		}
		internal ToolboxToken QuoteVector
		{
			get
			{
				return lastColor;
			}
			set
			{
				lastColor = value;
				if (lastColor != null)
				{
					captionHandle[PdfNames.C] = lastColor.ListStore;
				}
				else
				{
					captionHandle[PdfNames.C] = null;
				}
			}
		}
		/// <summary>
		/// Reads the boolean at /P → /BE → /C, using false when /P or /BE is missing or is not a
		/// dictionary.
		/// </summary>
		internal bool GenerateAction
		{
			get
			{
				bool visualEntityAttribute = false;
				if (captionHandle[PdfNames.P] is PdfCosDictionary buttonItem)
				{
					if (buttonItem[PdfNames.BE] is PdfCosDictionary buttonBehavior)
					{
						visualEntityAttribute = buttonBehavior.SearchOptions("/C", false);
					}
				}
				return visualEntityAttribute;
			}
			set
			{
				// Skipping an unchanged value means setting false on a dictionary without /P does
				// not create empty /P and /BE dictionaries.
				if (value != GenerateAction)
				{
					PdfCosDictionary buttonItem = captionHandle[PdfNames.P] as PdfCosDictionary;
					if (buttonItem == null)
					{
						buttonItem = new PdfCosDictionary();
						captionHandle[PdfNames.P] = buttonItem;
					}
					PdfCosDictionary buttonBehavior = buttonItem[PdfNames.BE] as PdfCosDictionary;
					if (buttonBehavior == null)
					{
						buttonBehavior = new PdfCosDictionary();
						buttonItem[PdfNames.BE] = buttonBehavior;
					}
					buttonBehavior[PdfNames.C] = new PdfCosBoolean(value);
				}
			}
		}
		/// <summary>
		/// -1 means no usable duration; style /T yields the /V of the /T dictionary (default -1),
		/// style /F yields 0, and any other style gives -1.
		/// </summary>
		internal double DisconnectDeployment
		{
			get
			{
				double val = -1;
				PdfCosDictionary buttonItem = captionHandle[PdfNames.P] as PdfCosDictionary;
				if (buttonItem != null)
				{
					PdfCosDictionary buttonBehavior = buttonItem[PdfNames.BE] as PdfCosDictionary;
					if (buttonBehavior != null)
					{
						PdfCosDictionary transitionDefinition = buttonBehavior[PdfNames.D] as PdfCosDictionary;
						if (transitionDefinition != null)
						{
							string transitionStyle = transitionDefinition.EnableReference("/S", "");
							if (transitionStyle == "/T")
							{
								PdfCosDictionary transitionDurationDict = transitionDefinition[PdfNames.T] as PdfCosDictionary;
								if (transitionDurationDict != null)
								{
									val = transitionDurationDict.QuoteMemory("/V", -1);
								}
							}
							else if (transitionStyle == "/F")
							{
								val = 0;
							}
						}
					}
				}
				return val;
			}
			set
			{
				// -1 is the only negative value allowed, and it means removing the duration.
				if (value < 0)
				{
					if (value != -1)
					{
						throw new System.ArgumentOutOfRangeException("Duration", "Duration cannot be less than 0.");
					}
				}
				if (value != DisconnectDeployment)
				{
					PdfCosDictionary buttonItem = captionHandle[PdfNames.P] as PdfCosDictionary;
					if (buttonItem == null)
					{
						buttonItem = new PdfCosDictionary();
						captionHandle[PdfNames.P] = buttonItem;
					}
					PdfCosDictionary buttonBehavior = buttonItem[PdfNames.BE] as PdfCosDictionary;
					if (buttonBehavior == null)
					{
						buttonBehavior = new PdfCosDictionary();
						buttonItem[PdfNames.BE] = buttonBehavior;
					}
					PdfCosDictionary transitionDefinition = buttonBehavior[PdfNames.D] as PdfCosDictionary;
					// Setting -1 removes /D and nulls the local so nothing is written below; with
					// no /D present, -1 creates nothing.
					if (transitionDefinition == null)
					{
						if (value != -1)
						{
							transitionDefinition = new PdfCosDictionary();
							buttonBehavior[PdfNames.D] = transitionDefinition;
						}
					}
					else
					{
						if (value == -1)
						{
							transitionDefinition = null;
							buttonBehavior.JoinDockingPane("/D");
						}
					}
					if (transitionDefinition != null)
					{
						// For example, changing 5 to 0 sets /S to /F and clears /T, so the getter
						// then returns 0.
						if (value == 0)
						{
							transitionDefinition[PdfNames.S] = PdfNames.F;
							transitionDefinition[PdfNames.T] = null;
						}
						else
						{
							transitionDefinition[PdfNames.S] = PdfNames.T;
							PdfCosDictionary transitionDurationDict = transitionDefinition[PdfNames.T] as PdfCosDictionary;
							if (transitionDurationDict == null)
							{
								transitionDurationDict = new PdfCosDictionary();
								// Setting 2.5 on an empty /D produces /S /T plus a /T dictionary
								// holding /S /S and /V 2.5.
								transitionDurationDict[PdfNames.S] = PdfNames.S;
								transitionDefinition[PdfNames.T] = transitionDurationDict;
							}
							transitionDurationDict[PdfNames.V] = new PdfCosNumber(value);
						}
					}
				}
			}
		}
	}
}
