/*
 * Fixed choice lists and enums for Kfi_Form: the allowed text values for processing method,
 * summary frame side, index file format and when reused values are cleared, plus a category for
 * exceptions and a level of settings restriction. Because the class is partial, these private
 * statics and nested enums are visible to all of Kfi_Form. Nothing in this file changes them at
 * run time.
 */
using PriraTor.Desktop.Kfis.Controls;
using PriraTor.Xml;
using PriraTor.Desktop.Kfis.Global;
using PriraTor.Desktop.Kfis.DataExchange;
using PriraTor.Location;
using PriraTor.Desktop.UI.WinForms.Controls;
using PriraTor.Uploads.HttpAndEzyFlow;
using System.Collections.Generic;
using System.Windows.Forms;
using PriraTor.Desktop.Kfis.UI.WinForms;
using System.Xaml;
using PriraTor.Client.Interfaces;
using PriraTor.CommandLine.Windows;
using PriraTor.Common;
using PriraTor.Configuration;
using PriraTor.Configuration.Editors;
using PriraTor.Configuration.Models;
using PriraTor.Configuration.Services.LocalFileService;
using PriraTor.Core.AppActions;
using PriraTor.Core.Barcode;
using PriraTor.Core.Configuration;
using PriraTor.Core.Database;
using PriraTor.Core.Documents;
using PriraTor.Core.Documents.ImportRendering;
using PriraTor.Core.Folders;
using PriraTor.Core.Images;
using PriraTor.Core.Images.Extensions;
using PriraTor.Core.Images.Themes;
using PriraTor.Core.IndexedFiles;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Export;
using PriraTor.Core.Integrations.Extraction;
using PriraTor.Core.Logging;
using PriraTor.Core.Metadata;
using PriraTor.Core.Metadata.Exceptions;
using PriraTor.Core.Metadata.Parsing;
using PriraTor.Core.Metadata.Splitting;
using PriraTor.Core.Metadata.Validation.Rules;
using PriraTor.Core.Model;
using PriraTor.Core.Native;
using PriraTor.Core.Native.Dialog;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Placeholders.Framework;
using PriraTor.Core.Results.FileImport;
using PriraTor.Core.Scanning;
using PriraTor.Core.Storage;
using PriraTor.Desktop.Kfis.App;
using PriraTor.Desktop.Kfis.Forms;
using PriraTor.Desktop.Kfis.Forms.Actions;
using PriraTor.Desktop.Kfis.Network;
using PriraTor.Desktop.Kfis.UI;
using PriraTor.Desktop.Kfis.UI.Actions;
using PriraTor.Desktop.Kfis.UI.FieldValues;
using PriraTor.Desktop.Kfis.UI.FieldValues.Validation;
using PriraTor.Desktop.Kfis.UI.Results;
using PriraTor.Desktop.Kfis.UI.WinForms.AnnotationCommands;
using PriraTor.Desktop.Services;
using PriraTor.Desktop.UI;
using PriraTor.Desktop.UI.Widgets;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.UI.WinForms.Forms;
using PriraTor.Desktop.UI.WinForms.Forms.Settings;
using PriraTor.Desktop.UI.WinForms.Handlers;
using PriraTor.Desktop.UI.WinForms.Handlers.ExtractionHandling;
using PriraTor.Desktop.UI.WinForms.Messages;
using PriraTor.Desktop.UI.WinForms.Models.Reports;
using PriraTor.Desktop.UI.WinForms.Searching;
using PriraTor.Desktop.UI.WinForms.Validation;
using PriraTor.Desktop.UI.WinForms.Widgets.ResultsPane;
using PriraTor.Environment;
using PriraTor.Features.Plugins.XaaS;
using PriraTor.Files;
using PriraTor.Images.Toolkits;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Modules;
using PriraTor.PlaceHolders.Loaders;
using PriraTor.Primitives;
using PriraTor.Scanning;
using PriraTor.Scanning.Services;
using PriraTor.ScanKeys;
using PriraTor.Settings;
using PriraTor.Settings.Contracts;
using PriraTor.Settings.Serialisers;
using PriraTor.Settings.Types;
using PriraTor.Uploads;
using PriraTor.Uploads.Clients;
using PriraTor.Uploads.Clients.Wide;
using PriraTor.Uploads.Connections;
using PriraTor.Uploads.Connections.Wide;
using PriraTor.Uploads.Events;
using PriraTor.Uploads.Tracking.Wide;
using PriraTor.Windows.UI.WinForms;
using PriraTor.Windows.UI.WinForms.Messages;
using PriraTor.WinForms;
using PriraTor.WinForms.Extensions;
using PriraTor.WinForms.Forms;
using PriraTor.WinForms.Helpers;
using PriraTor.WinForms.Theming;
using PriraTor.WinForms.Widgets;
using PriraTor.Windows.UI.WinForms.Settings;
using PriraTor.Windows.UI.WinForms.Forms.Settings;
using PriraTor.Windows.Interop;
using DialogResult = System.Windows.Forms.DialogResult;
using PriraTor.Settings.Extensions;
using PriraTor.UI.WinForms;
using PriraTor.WebServices.Hosting;
using PriraTor.WinForms.Navigation;
using PriraTor.WinForms.Navigation.Services;
using PriraTor.WinForms.Navigation.Contracts;
using PriraTor.WinForms.Resources.Messaging;
using PriraTor.WinForms.Services;
using PriraTor.WinForms.Themes;
using static PriraTor.Desktop.Kfis.UI.WinForms.Kfi_Form.RestrictionTypes;
using static PriraTor.Desktop.Kfis.UI.WinForms.Kfi_Form;
using static PriraTor.Configuration.Models.Constants;
using PriraTor.Desktop.UI.WinForms.Models;
using PriraTor.Desktop.UI.WinForms.HotKeys;
using System.ComponentModel.DataAnnotations;
using PriraTor.Settings.Types.Exceptions;

namespace PriraTor.Desktop.Kfis.UI.WinForms;

internal partial class Kfi_Form : FenveTia
{
	/// <summary>
	/// Readonly stops the field from pointing at another array, but the array elements can still be
	/// overwritten. Each entry's index follows the order written here, for example "List" at index
	/// 1.
	/// </summary>
	private static readonly string[] PROCESSING_METHODS = new string[]
	{
		"Wizard",
		"List"
	};

	/// <summary>
	/// Two sides, "Left" at index 0 and "Right" at index 1.
	/// </summary>
	private static readonly string[] SUMMARY_FRAME_LOCATIONS = new string[]
	{
		"Left",
		"Right"
	};

	/// <summary>
	/// Each format name is upper case, so a case-sensitive comparison with "csv" finds no match.
	/// </summary>
	private static readonly string[] INDEX_FILE_FORMATS = new string[]
	{
		"CSV",
		"XML"
	};

	/// <summary>
	/// The apostrophe in "Don't Clear" is part of the value, so a text lookup must match it
	/// exactly. The index order is 0 for "Don't Clear", 1 for "On Batch Start" and 2 for "On Job
	/// Start".
	/// </summary>
	private static readonly string[] CLEAR_REUSE_VALUE_OPTIONS = new string[]
	{
		"Don't Clear",
		"On Batch Start",
		"On Job Start"
	};

	/// <summary>
	/// Private, so only code inside Kfi_Form can name this enum.
	/// </summary>
	private enum ExceptionTypes_Enum
	{
		/// <summary>
		/// With no explicit values, DataExceptions is 0 and RegoPointExceptions is 1.
		/// </summary>
		DataExceptions,
		RegoPointExceptions
	}

	/// <summary>
	/// Internal, so other code in the assembly can pass these levels. The static using at the top
	/// lets this file name the members without the enum prefix.
	/// </summary>
	internal enum RestrictionTypes
	{
		/// <summary>
		/// Zero, so default(RestrictionTypes) and an unset field both mean no restriction.
		/// </summary>
		None,
		DisableSwitchingKfi,
		/// <summary>
		/// The values are 0, 1 and 2 with no Flags attribute. OR-ing DisableSwitchingKfi with
		/// DisableAllSettings gives 3, which matches no member.
		/// </summary>
		DisableAllSettings,
		// The name KfiEditorUtil uses when the editor opens on a single document: switching KFI is locked.
		RestrictToDocument = DisableSwitchingKfi,
	}
}
