/*
 * Contract for a handler that shows a filesystem browsing window, exposing default display and
 * hidden formats with their types, and returning an action result built from display and hidden
 * value lists.
 */
using PriraTor.Connectors.Leap.ApiClients;
using PriraTor.Connectors.Leap.ApiClients.Models;
using PriraTor.Connectors.Sdk.Client;
using System;
using System.Collections.Generic;

namespace PriraTor.Connectors.Leap.Client.Actions
{
	interface IFilesystemHandler
	{
		public Type DefaultDisplayFormatType { get; }
		public string DefaultDisplayFormat { get; }

		public Type DefaultHiddenFormatType { get; }
		public string DefaultHiddenFormat { get; }

		public ActionResult ShowWindow(IContext context, BrowseFilesystemSettings settings, LeapClient client, List<string> display_values, List<string> hidden_values);
	}
}
