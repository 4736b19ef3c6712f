/*
 * Wraps a PDF action dictionary of subtype Rendition. It keeps the rendition entry R in a
 * BuilderManager field that stays in step with the dictionary, and exposes the screen annotation
 * AN and the operation number OP as properties. The dictionary constructor only reads R, while the
 * parameterless one fills Type, S, R, OP and Next.
 */
using System;
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class MenuItemInvoker : PdfAction
	{
		protected BuilderManager lineDisposed;

		/// <summary>
		/// Chains with an empty container, so no R is found there; the body then supplies a fresh
		/// BuilderManager through IncreaseQueue, which writes R.
		/// </summary>
		internal MenuItemInvoker() : this((PdfCosDictionary)new PdfCosDictionaryContainer())
		{
			CosAction[PdfNames.Type] = PdfNames.Action;
			CosAction[PdfNames.S] = PdfNames.Rendition;
			IncreaseQueue = new BuilderManager();
			ClearQueue = 0;
			CosAction[PdfNames.Next] = null;
		}

		internal MenuItemInvoker(PdfCosDictionary actionDictionary) : base(actionDictionary)
		{
			// An R entry of any other type leaves the field null.
			PdfCosDictionaryContainer renditionDictionary = actionDictionary[PdfNames.R] as PdfCosDictionaryContainer;
			if (renditionDictionary != null)
			{
				lineDisposed = new BuilderManager(renditionDictionary);
			}
		}

		internal BuilderManager IncreaseQueue
		{
			get
			{
				return lineDisposed;
			}
			set
			{
				lineDisposed = value;
				// Assigning null clears R, so the field and the dictionary never disagree.
				if (lineDisposed != null)
				{
					CosAction[PdfNames.R] = lineDisposed.ListStore;
					return;
				}
				CosAction[PdfNames.R] = null;
			}
		}

		internal PdfScreenAnnotation RemoveFunction
		{
			set
			{
				// A null value throws NullReferenceException before the dictionary changes.
				CosAction[PdfNames.AN] = value.NavigateControl;
			}
		}

		internal int ClearQueue
		{
			get
			{
				return CosAction.AddQueue("/OP", 0);
			}
			set
			{
				CosAction[PdfNames.OP] = new PdfCosNumber((double)value);
			}
		}
	}
}
