/*
 * Adds the shared markup properties on top of PdfAnnotation: opacity, author, subject and the
 * reply link, each stored directly in the annotation dictionary. A new markup annotation gets a
 * creation date and a subject equal to its runtime type name, e.g. PdfPolygonAnnotation for that
 * subclass. The setters compare against the current value first, so an unchanged assignment leaves
 * the dictionary alone.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations
{
	public class PdfMarkupAnnotation : PdfAnnotation
	{
		#region Constructors

		protected PdfMarkupAnnotation()
		{
			AnnotationDictionary[PdfNames.CreationDate] = new PdfCosString(BuilderAttribute.FormatDate(DateTime.Now));
			Subject = GetType().Name;
		}

		internal PdfMarkupAnnotation(PdfCosDictionary addressPosition) : base(addressPosition)
		{
		}

		#endregion
		
		#region Properties

		public virtual double Opacity
		{
			get
			{
				// Stored values outside 0..1 read back clamped, so a /CA of 1.5 reads as 1.
				double opacity = AnnotationDictionary.ToggleOptions("/CA", 1);
				if (opacity > 1)
				{
					opacity = 1;
				}

				if (opacity < 0)
				{
					opacity = 0;
				}

				return opacity;
			}
			set
			{
				// The comparison uses the clamped current value, so setting 1.5 while opacity is
				// already 1 writes nothing and skips UpdateAppearance.
				if (Opacity != value)
				{
					if (value > 1)
					{
						value = 1;
					}

					if (value < 0)
					{
						value = 0;
					}

					AnnotationDictionary[PdfNames.CA] = new PdfCosNumber(value);

					UpdateAppearance();
				}
			}
		}

		public string Author
		{
			get
			{
				return AnnotationDictionary.DeployRegistry("/T", "");
			}
			set
			{
				if (value != Author)
				{
					AnnotationDictionary[PdfNames.T] = new PdfCosString(value);
				}
			}
		}

		public string Subject
		{
			get
			{
				return AnnotationDictionary.DeployRegistry("/Subj", "");
			}
			set
			{
				if (value != Subject)
				{
					AnnotationDictionary[PdfNames.Subj] = new PdfCosString(value);
				}
			}
		}

		public PdfAnnotation? InReplyTo
		{
			get
			{
				// A reply loaded from a file takes its parent from /IRT.
				if (m_inReplyTo == null && AnnotationDictionary[PdfNames.IRT] is PdfCosDictionary irt)
				{
					m_inReplyTo = CreateFromDictionary(irt);
				}
				return m_inReplyTo;
			}
			set
			{
				// Reading InReplyTo here may first build the parent from /IRT, so the comparison
				// is made against the loaded reply target.
				if (value != InReplyTo)
				{
					m_inReplyTo = value;
					if (m_inReplyTo == null)
					{
						AnnotationDictionary[PdfNames.IRT] = null;
						AnnotationDictionary[PdfNames.RT] = null;

						return;
					}

					// A reply points /IRT at the parent's dictionary and is hidden. It defaults to
					// reply type /R and borrows the parent's /Rect only when it has none of its
					// own.
					AnnotationDictionary[PdfNames.IRT] = m_inReplyTo.AnnotationDictionary;
					Hidden = true;

					if (AnnotationDictionary[PdfNames.RT] == null)
					{
						AnnotationDictionary[PdfNames.RT] = PdfNames.R;
					}

					if (AnnotationDictionary[PdfNames.Rect] == null)
					{
						AnnotationDictionary[PdfNames.Rect] = m_inReplyTo.AnnotationDictionary[PdfNames.Rect];
					}
				}
			}
		}

		#endregion
		
		#region  Fields

		private PdfAnnotation? m_inReplyTo;

		#endregion
	}
}
