/*
 * Entry point that passes the raw command-line arguments to Tool.Startup, which chooses between
 * the terminal GUI and the command-line verbs.
 */
using Autofac;
using CommandLine;
using PriraTor.WebApps.FileManagement.Tool.ParsedOptions;
using PriraTor.WebApps.FileManagement.Tool.Runners;
using PriraTor.WebApps.FileManagement.Tool.Views;
using Serilog;
using Serilog.Events;
using Terminal.Gui;
using Application = Terminal.Gui.Application;

namespace PriraTor.WebApps.FileManagement.Tool
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            Tool.Startup(args);
        }
    }
}
