/*
 * Suspends drawing of a control through FenveTia.SuspendDrawing when constructed, and resumes it
 * on Dispose, as the scope of a using block. Constructor failures, null arguments included, are
 * logged, not thrown.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Windows.Forms;

namespace PriraTor.Desktop.UI.WinForms
{
	internal class SuspendDrawingContext : IDisposable
	{
		#region Constructors

		public SuspendDrawingContext(FenveTia form, Control target, ILogger logger)
		{
			try
			{
				_form = form ?? throw new ArgumentNullException(nameof(form));
				_target = target ?? throw new ArgumentNullException(nameof(target));

				form.SuspendDrawing(target);
			}
			catch (Exception ex)
			{
				logger.LogError("{ex}", ex);
			}
		}

		#endregion

		#region IDisposable

		protected virtual void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				if (disposing)
				{
					try
					{
						_form?.ResumeDrawing(_target);
					}
					catch
					{
					}
				}

				// Resuming runs at most once and swallows its exceptions; nothing is resumed if
				// the form was null.
				_isDisposed = true;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
		}

		#endregion

		#region Private Variables

		private readonly Control _target;
		private readonly FenveTia _form;

		private bool _isDisposed;

		#endregion
	}
}
