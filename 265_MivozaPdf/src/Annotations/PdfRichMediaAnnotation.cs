using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations {

	///<summary>
	///Represents Flash RichMedia annotation.
	///This type of annotation is supported in PDF 1.7 specification only.
	///To make RichMedia work in Acrobat viewer - enable the [Trust Site Preference Settings].
	///Acrobat will then prompt to enable playback for the RichMedia annotations in the PDF.
	///IMPORTANT: FlashPayload property is not supported in PdfSaveOptions.SaveAs mode.
	///IMPORTANT: AssetName property is not supported in PdfSaveOptions.SaveAs mode.
	///IMPORTANT: Placeholder property is not supported in PdfSaveOptions.SaveAs mode.
	///</summary>
	public partial class PdfRichMediaAnnotation : PdfAnnotation {
		/// <summary>
		/// Settings, content and placeholder mirror entries in the annotation dictionary; setters
		/// update both the object and the entry.
		/// </summary>
		private PdfRichMediaSettings settings;
		private PdfRichMediaContent richMediaContent;
		private PdfFormXObject placeholder;

		///<summary>
		/// Constructs an instance of RichMedia annotation.
		/// Minimum required annotation properties should be set before the annotation can be written:
		/// FlashPayload and FlashFile.
		///</summary>
		public PdfRichMediaAnnotation() {
			AnnotationDictionary[PdfNames.Subtype] = PdfNames.RichMedia;
			annotationType = PdfAnnotationType.RichMedia;
			richMediaContent = new PdfRichMediaContent();
			// The content and settings dictionaries are stored directly in the annotation, so
			// later changes to these objects show up in it.
			AnnotationDictionary[PdfNames.RichMediaContent] = richMediaContent.CosDictionary;
			settings = new PdfRichMediaSettings();
			AnnotationDictionary[PdfNames.RichMediaSettings] = settings.CosDictionary;
		}

		/// <summary>
		/// Loading path: missing settings are created so the activation setters can assume settings
		/// exist; missing content is left null.
		/// </summary>
		internal PdfRichMediaAnnotation(PdfCosDictionary addressPosition)
			: base(addressPosition) {
			annotationType = PdfAnnotationType.RichMedia;

			// read out RichMediaSettings from annotation dictionary
			PdfCosDictionary richMediaSettings = AnnotationDictionary[PdfNames.RichMediaSettings] as PdfCosDictionary;
			if (richMediaSettings != null) {
				settings = new PdfRichMediaSettings(richMediaSettings);
			}
			else {
				settings = new PdfRichMediaSettings();
				AnnotationDictionary[PdfNames.RichMediaSettings] = settings.CosDictionary;
			}

			// read out RichMediaContent from annotation dictionary
			PdfCosDictionary richMediaContainer = AnnotationDictionary[PdfNames.RichMediaContent] as PdfCosDictionary;
			if (richMediaContainer != null) {
				richMediaContent = new PdfRichMediaContent(richMediaContainer);
			}

			// read out MK dictionary from annotation dictionary
			PdfCosDictionary mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
			if (mk != null) {
				PdfCosStream placeholderElement = mk[PdfNames.I] as PdfCosStream;
				if (placeholderElement != null) {
					placeholder = new PdfFormXObject(placeholderElement);
				}
			}
			// An appearance read from the file is kept, and only its matrix is refreshed, until
			// Placeholder is set.
			if (appearance != null) {
				isStandardAppearance = false;
			}
		}

		///<summary>
		///Gets current RichMedia settings. MediaActivation and MediaDeactivation settings are available.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///</summary>
		public PdfRichMediaSettings Settings {
			get {
				return settings;
			}

			// Assigning null also removes the RichMediaSettings entry.
			internal set {
				settings = value;
				AnnotationDictionary[PdfNames.RichMediaSettings] = settings != null ? settings.CosDictionary : null;
			}
		}

		///<summary>
		///Gets RichMedia content.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///</summary>
		public PdfRichMediaContent RichMediaContent {
			get {
				return richMediaContent;
			}

			internal set {
				richMediaContent = value;
			}
		}

		///<summary>
		///Sets or gets FLV file stream size and data.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///IMPORTANT: Setting it to null throws an ArgumentNullException.
		///</summary>
		public byte[] FlashPayload {
			get {
				byte[] payload = null;
				if (richMediaContent != null) {
					if (richMediaContent.Assets != null) {
						if (richMediaContent.Assets.Count > 0) {
							// The payload is read only from the first asset.
							if (richMediaContent.Assets[0].SortCommand.DisconnectOutline != null) {
								payload = richMediaContent.Assets[0].SortCommand.DisconnectOutline.ExtractProcess.BatchBuildIcon;
							}
						}
					}
				}
				return payload;
			}
			set {
				if (value == null) {
					throw new ArgumentNullException("FlashPayload", "FlashPayload data cannot be null.");
				}

				if (richMediaContent == null) {
					richMediaContent = new PdfRichMediaContent();
					AnnotationDictionary[PdfNames.RichMediaContent] = richMediaContent.CosDictionary;
				}

				// Always writes the first asset under the fixed name FlashData; any other assets
				// are left in place.
				PdfRichMediaAsset asset = new PdfRichMediaAsset("FlashData", value);
				if ((richMediaContent.Assets == null) || (richMediaContent.Assets.Count == 0)) {
					richMediaContent.Assets = new PdfRichMediaAssetCollection();
					richMediaContent.Assets.Add(asset);
				}
				else {
					richMediaContent.Assets[0] = new PdfRichMediaAsset("FlashData", value);
				}
				// Each call appends one more configuration and instance but wires only the first
				// ones to asset 0.
				richMediaContent.Configurations.Add(new PdfRichMediaConfiguration());
				richMediaContent.Configurations[0].Instances.Add(new PdfRichMediaInstance());
				richMediaContent.Configurations[0].Instances[0].Asset = richMediaContent.Assets[0];
			}
		}

		///<summary>
		///Sets or gets FlashFile name.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///IMPORTANT: Setting it to null or empty throws an ArgumentNullException.
		///</summary>
		public string FlashFile {
			get {
				string flashDataName = "";
				if (richMediaContent != null) {
					if (richMediaContent.Assets != null) {
						if (richMediaContent.Assets.Count > 0) {
							if (richMediaContent.Assets[0].SortCommand != null) {
								if (richMediaContent.Assets[0].SortCommand.DisconnectOutline != null) {
									flashDataName = richMediaContent.Assets[0].SortCommand.ExtractProcess;
								}
							}
						}
					}
				}
				return flashDataName;
			}
			set {
				if (string.IsNullOrEmpty(value)) {
					throw new ArgumentNullException("FlashFile", "FlashFile cannot be null or empty.");
				}

				// FlashPayload must be set first: this indexes asset 0 without checks. Only the
				// file name part is kept, so a value with directories stores just the last
				// segment.
				richMediaContent.Assets[0].SortCommand.ExtractProcess = Path.GetFileName(value);
				richMediaContent.Assets[0].AssetName = Path.GetFileName(value);
			}
		}

		///<summary>
		///RichMedia activation setting.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///</summary>
		public PdfRichMediaActivationCondition ActivationCondition {
			get {
				// With no settings or no activation entry this reads as explicit activation.
				PdfRichMediaActivationCondition activationCondition = PdfRichMediaActivationCondition.ExplicitActivation;
				if (settings != null) {
					if (settings.MediaActivation != null) {
						activationCondition = settings.MediaActivation.ActivationCondition;
					}
				}
				return activationCondition;
			}
			set {
				if (settings == null) {
					settings = new PdfRichMediaSettings();
					AnnotationDictionary[PdfNames.RichMediaSettings] = settings.CosDictionary;
				}
				settings.MediaActivation.ActivationCondition = value;
			}
		}

		///<summary>
		///RichMedia deactivation setting.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///</summary>
		public PdfRichMediaDeactivationCondition DeactivationCondition {
			get {
				PdfRichMediaDeactivationCondition deactivationCondition = PdfRichMediaDeactivationCondition.ExplicitDeactivation;
				if (settings != null) {
					deactivationCondition = settings.MediaDeactivation.DeactivationCondition;
				}
				return deactivationCondition;
			}
			set {
				if (settings == null) {
					settings = new PdfRichMediaSettings();
					AnnotationDictionary[PdfNames.RichMediaSettings] = settings.CosDictionary;
				}
				settings.MediaDeactivation.DeactivationCondition = value;
			}
		}

		///<summary>
		///Gets or sets RichMedia annotation form XObject used as visual appearance during RichMedia is not active.
		///IMPORTANT: Set to null to discard and remove placeholder appearance from annotation rendering.
		///IMPORTANT: This property is not applicable in PdfSaveOptions.SaveAs mode.
		///</summary>
		public PdfFormXObject Placeholder {
			get {
				return placeholder;
			}

			set {
				if (placeholder != value) {
					placeholder = value;
					if (placeholder != null) {
						PdfCosDictionary mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
						if (mk == null) {
							mk = new PdfCosDictionary();
							AnnotationDictionary[PdfNames.MK] = mk;
						}
						mk[PdfNames.I] = placeholder.ContentStreamContainer;
					}
					else {
						PdfCosDictionary mk = AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
						if (mk != null) {
							mk[PdfNames.I] = null;
							if (mk.Count == 0) {
								AnnotationDictionary[PdfNames.MK] = null;
							}
						}
					}
					// Setting any placeholder, including null, switches to generated appearances,
					// replacing one read from the file.
					isStandardAppearance = true;
					UpdateAppearance();
				}
			}
		}

		internal override void UpdateAppearance() {
			if (isStandardAppearance) {
				if (placeholder != null) {
					double branchWidth = 0;
					double branchHeight = 0;
					// The size comes from the rectangle, otherwise the visual rectangle, otherwise
					// 0x0; the placeholder is stretched to fill it.
					if (DisableComponent != null) {
						branchWidth = DisableComponent.Width;
						branchHeight = DisableComponent.Height;
					}
					else if (VisualRectangle != null) {
						branchWidth = VisualRectangle.Width;
						branchHeight = VisualRectangle.Height;
					}
					PdfAnnotationAppearance annotationAppearance = new PdfAnnotationAppearance(branchWidth, branchHeight);
					annotationAppearance.Graphics.DrawFormXObject(placeholder, 0, 0, annotationAppearance.Width, annotationAppearance.Height);
					NormalAppearance = annotationAppearance;
				}
				else {
					NormalAppearance = null;
				}
			}
			else {
				// For an appearance read from the file, only the matrix is refreshed and the
				// content stream is left as read.
				PdfCosArray panInset = DisposeActivity();
				appearance.ContentStreamContainer[PdfNames.Matrix] = panInset;
			}
		}
	}
}
