/*
 * Gathers the settings of an action through a fluent builder and turns them into an
 * IActionConfiguration object. The constructor fixes the id, names, enabled state, redirect,
 * pre-processing and hiding. Chained calls then adjust display, flags, processing stages, frontend
 * dialogs and visibility rules, and each call returns the same builder. Each of the With methods
 * creates a nested sub-builder, passes it to the caller's delegate and keeps the list that
 * sub-builder produced. Build copies the collected values into a new ActionConfiguration and uses
 * empty arrays for frontends or visibility rules that were never set.
 */
using System;
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    /// <summary>
    /// Filled by ActionConfigurationBuilder.Build; because the class is internal, code in other
    /// assemblies sees it only through IActionConfiguration.
    /// </summary>
    internal class ActionConfiguration : IActionConfiguration
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Alias { get; set; }

        public IEnumerable<IProcessorStage> Stages { get; set; }

        public IEnumerable<IFrontEnd> Frontends { get; set; }

        public IActionDisplay Display { get; set; }

        public bool AutomaticallyFault { get; set; }
        public bool RunPreProcessors { get; set; }
        public bool RemoveTemporaryNotes { get; set; }
        public bool RequireValidation { get; set; }
        public bool BulkAction { get; set; }
        public bool Enabled { get; set; }
        public bool Hidden { get; set; }

        public ActionRedirect Redirect { get; set; }

        public IEnumerable<IVisibilityRule> Visibilities { get; set; }
    }

    public class ActionConfigurationBuilder
    {
        private readonly Guid _id;
        private readonly string _name;
        private readonly string _alias;
        private readonly bool _enabled;
        private readonly ActionRedirect _redirect;
        private IEnumerable<IFrontEnd> _frontends;
        private IEnumerable<IVisibilityRule> _visibilities;
        /// <summary>
        /// Starts as an empty list, so Build yields no stages rather than null when WithProcessing
        /// is never called; a later WithProcessing call replaces this list instead of adding to it.
        /// </summary>
        private List<IProcessorStage> _stages = new List<IProcessorStage>();

        /// <summary>
        /// These values apply when the matching method is not called: faulting and validation are
        /// on, bulk action and note removal are off.
        /// </summary>
        private bool _removeTemporaryNotes;
        private bool _automaticallyFault = true;
        private bool _runPreProcessors = true;
        private bool _requiresValidation = true;
        private bool _bulkAction = false;

        /// <summary>
        /// Created once and handed by reference to every configuration that Build returns, so
        /// display calls made after Build also change those configurations.
        /// </summary>
        private readonly ActionDisplay _display = new ActionDisplay();
        private readonly bool _hidden = false;


        /// <summary>
        /// runPreProcessors and hidden have no chained setter, so they can be chosen only here.
        /// </summary>
        public ActionConfigurationBuilder(Guid id, string name, string alias,bool enabled, ActionRedirect redirect, bool runPreProcessors, bool hidden)
        {
            _name = name;
            _alias = alias;
            _id = id;
            _enabled = enabled;
            _redirect = redirect;
            _runPreProcessors = runPreProcessors;
            _hidden = hidden;
        }

        public IActionConfiguration Build()
        {
            // Each call creates a new configuration, but the stage, frontend and visibility lists
            // are the same list objects the sub-builders returned. For example, if WithFrontend is
            // never called, Frontends becomes an empty array.
            return new ActionConfiguration
            {
                Id = _id,
                Name = _name,
                Alias = _alias,
                Redirect = _redirect,
                Enabled = _enabled,
                Hidden = _hidden,
                Stages = _stages,
                Frontends = _frontends ?? Array.Empty<IFrontEnd>(),
                Display = _display,
                AutomaticallyFault = _automaticallyFault,
                RemoveTemporaryNotes = _removeTemporaryNotes,
                RequireValidation = _requiresValidation,
                BulkAction = _bulkAction,
                RunPreProcessors = _runPreProcessors,
                Visibilities = _visibilities ?? Array.Empty<IVisibilityRule>()
            };
        }

        public ActionConfigurationBuilder HasIcon(string icon)
        {
            _display.Icon = icon;
            return this;
        }

        public ActionConfigurationBuilder HasColour(string colour)
        {
            _display.Colour = colour;
            return this;
        }

        public ActionConfigurationBuilder IsOutline(bool outline = true)
        {
            _display.Outline = outline;
            return this;
        }

        /// <summary>
        /// Sets only the label on the display; the configuration's Name and Alias stay as given to
        /// the constructor.
        /// </summary>
        public ActionConfigurationBuilder HasName(string name)
        {
            _display.Name = name;
            return this;
        }

        /// <summary>
        /// The delegate runs immediately against a fresh ActionProcessingBuilder, and stages keep
        /// the order in which the delegate added them: Indexed followed by AddStage(x) gives the
        /// complete-indexing stage, then x.
        /// </summary>
        public ActionConfigurationBuilder WithProcessing(Action<IActionProcessingBuilder> builder)
        {

            var processingBuilder = new ActionProcessingBuilder();
            builder.Invoke(processingBuilder);

            _stages = processingBuilder.Build();
            return this;
        }

        /// <summary>
        /// Sets the rules that decide when the action shows; like the frontends, the last call wins.
        /// </summary>
        public ActionConfigurationBuilder WithVisibility(Action<IActionVisibilityBuilder> builder)
        {
            var visibilityBuilder = new ActionVisibilityBuilder();
            builder.Invoke(visibilityBuilder);

            _visibilities = visibilityBuilder.Build();
            return this;
        }

        /// <summary>
        /// Dialogs keep the order in which AddDialog received them.
        /// </summary>
        public ActionConfigurationBuilder WithFrontend(Action<IActionFrontendBuilder> builder)
        {

            var frontendBuilder = new ActionFrontendBuilder();
            builder.Invoke(frontendBuilder);

            _frontends = frontendBuilder.Build();
            return this;
        }

        public ActionConfigurationBuilder AutomaticallyFault(bool fault = true)
        {
            _automaticallyFault = fault;
            return this;
        }

        public ActionConfigurationBuilder RequiresValidation(bool required = true)
        {
            _requiresValidation = required;
            return this;
        }

        public ActionConfigurationBuilder RemoveTemporaryNotes(bool clear = true)
        {
            _removeTemporaryNotes = clear;
            return this;
        }

        public ActionConfigurationBuilder BulkAction(bool bulkAction = false)
        {
            _bulkAction = bulkAction;
            return this;
        }

        internal class ActionFrontendBuilder : IActionFrontendBuilder
        {
            private readonly List<IFrontEnd> _frontends = new List<IFrontEnd>();

            public IActionFrontendBuilder AddDialog(IFrontEnd frontend)
            {
                _frontends.Add(frontend);
                return this;
            }

            public IEnumerable<IFrontEnd> Build()
            {
                return _frontends;
            }
        }

        public class ActionVisibilityBuilder : IActionVisibilityBuilder
        {
            private readonly List<IVisibilityRule> _visibilities = new List<IVisibilityRule>();

            public IActionVisibilityBuilder AddVisibility(IVisibilityRule visibility)
            {
                _visibilities.Add(visibility);
                return this;
            }

            public IEnumerable<IVisibilityRule> Build()
            {
                return _visibilities;
            }
        }

        public class ActionProcessingBuilder : IActionProcessingBuilder
        {

            private readonly List<IProcessorStage> _stages = new List<IProcessorStage>();

            /// <summary>
            /// The class constraint excludes value types; stages are stored in call order and
            /// duplicates are kept.
            /// </summary>
            public IActionProcessingBuilder AddStage<TStage>(TStage stage) where TStage : class, IProcessorStage
            {
                _stages.Add(stage);
                return this;
            }

            public IActionProcessingBuilder Indexed()
            {
                return AddStage(new CompleteIndexingProcessorStage());
            }

            /// <summary>
            /// Appends the exception-event stage, the failure counterpart of Indexed; the stage
            /// records the event, the reason is not stored with it.
            /// </summary>
            public IActionProcessingBuilder Failed(string reason)
            {
                return AddStage(new AddExceptionEventStage());
            }

            /// <summary>
            /// Returns the live list, not a copy; WithProcessing stores it directly as the
            /// builder's stages.
            /// </summary>
            protected internal List<IProcessorStage> Build()
            {
                return _stages;
            }
        }

        /// <summary>
        /// Because this type is private to the builder, only HasIcon, HasColour, IsOutline and
        /// HasName set these values; callers read them through IActionDisplay.
        /// </summary>
        private class ActionDisplay : IActionDisplay
        {
            public string Icon { get; protected internal set; }
            public string Colour { get; protected internal set; }
            public bool Outline { get; protected internal set; }
            public string Name { get; protected internal set; }
        }
    }
}
