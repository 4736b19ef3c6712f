/*
 * Holds part of the grid-processing form: a handler that calls FinishUpGridEditing each time the
 * Testing drop-down opens, and a private palette that gives the form's code fixed colours by role.
 */
using PriraTor.Core;
using PriraTor.Core.Exceptions;
using PriraTor.Core.LineItems;
using PriraTor.Core.Models;
using PriraTor.Data;
using PriraTor.Data.LineItems;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Images;
using PriraTor.Images.Models;
using PriraTor.Logging;
using PriraTor.Recognition.Text;
using PriraTor.Settings;
using System;
using System.Drawing;
using System.Windows.Forms;
using PriraTor.Configuration.Models;

using PriraTor.Core.Extensions;
using PriraTor.Recognition.Processing.Text;

using Padding = System.Windows.Forms.Padding;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

#pragma warning disable VSTHRD100

namespace PriraTor.Desktop.LineItems.UI.WinForms;

internal partial class GridProcessing_Form : FenveTia
{
	private void Testing_DropDownButton_DropDownOpened(object sender, EventArgs e)
	{
		// Runs on every opening of the drop-down, and the sender and event arguments are ignored.
		FinishUpGridEditing();
	}


	/// <summary>
	/// Only this form's code can read these colours, because the class is nested and private; each
	/// getter-only property is set once and cannot be reassigned.
	/// </summary>
	private static class GridColours
	{
		public static Color TextChanged { get; } = Color.White;
		public static Color LowConfidence { get; } = Color.Yellow;
		public static Color CellError { get; } = Color.Red;
		public static Color HighConfidence { get; } = Color.PaleGreen;
		public static Color GridBoundary { get; } = Color.Orange;
		/// <summary>
		/// Tracks the system highlight colour, so it follows the user's theme.
		/// </summary>
		public static Color CurrentCell { get; } = SystemColors.Highlight;
		/// <summary>
		/// Orange is shared with GridBoundary and NonZeroDifferenceBackground, but each property is
		/// separate, so changing one leaves the others as they are.
		/// </summary>
		public static Color KeyColumn { get; } = Color.Orange;
		public static Color HeaderStart { get; } = Color.Green;
		public static Color HeaderEnd { get; } = Color.Red;
		public static Color NewDocFrontHighlight { get; } = Color.Blue;
		public static Color NewDocBackHighlight { get; } = Color.NavajoWhite;
		public static Color OutputHeaderBackground { get; } = Color.LightBlue;
		public static Color TotalBackground { get; } = Color.LightBlue;
		public static Color NonZeroDifferenceBackground { get; } = Color.Orange;
	}
}
