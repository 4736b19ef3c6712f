/*
 * Serves as the keyfile (KFI) output target for a job. Each Execute call builds a new profile
 * context from the document execution context. It then passes either a plain process step or a
 * typed user action to the current profile state, and maps the state that results to an output
 * result. State is the shared, changeable part: the profile context carries this target as
 * OutputTarget, which gives code holding the context access to the public SetState. Deleted,
 * redirected and submitted states finish the document, and any other state keeps it for more
 * profiling. FinaliseDocument tells the job's profile view manager that submission has completed.
 */
using PriraTor.Core.Documents.Contexts.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.Managers;
using PriraTor.Core.Jobs.Output;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.Kfis.States;
using PriraTor.Documents.Abstractions;
using Microsoft.Extensions.Logging;
using OutputManagerOutcome = PriraTor.Core.Jobs.Managers.OutputManagerOutcome;

// ReSharper disable once InconsistentNaming

#nullable disable

namespace PriraTor.Desktop.Jobs.Output
{
    /// <summary>
    /// Output target for keyfiles; handles the interaction between the job and a keyfile.
    /// </summary>
    /// <remarks>
    /// This class replaces the functionality of <see cref="JobKeyfile"/>.
    /// </remarks>
    internal class OutputToKfiTarget : IOutputTarget, IOutputManagerFinaliseDocumentHandler
    {
        /// <summary>
        /// This logger is used only to record state changes at debug level.
        /// </summary>
        private readonly ILogger _logger;

        /// <inheritdoc />
        public bool AllowChangeOfKfi { get; }

        /// <inheritdoc />
        public IReadOnlyList<string> AvailableKfiNames { get; }

        /// <inheritdoc />
        public IKfiProfileState State { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kfi">The KFI configuration.</param>
        /// <param name="kfi_context">The KFI language context.</param>
        /// <param name="allow_change_of_kfi">If <c>true</c> the user is allowed to change the current KFI.</param>
        /// <param name="available_kfi_names">List of KFI names available for profiling.</param>
        /// <param name="memory_services">Memory services.</param>
        /// <param name="logger">The logger.</param>
        public OutputToKfiTarget(KfiConfiguration kfi, KfiContext kfi_context, bool allow_change_of_kfi, IReadOnlyList<string> available_kfi_names, IMemoryServices memory_services, ILogger logger)
        {
            // _logger must be assigned before the SetState call below, because SetState logs
            // through it.
            _logger = logger;
            AllowChangeOfKfi = allow_change_of_kfi;
            AvailableKfiNames = available_kfi_names;

            // Profiling starts in a ProcessState that holds the KFI configuration and language
            // context. Going through SetState means this first state is logged like any later
            // change.
            SetState(new ProcessState(kfi, kfi_context, memory_services, logger));
        }

        /// <inheritdoc />
        public void SetState(IKfiProfileState state)
        {
            // The full type name of the new state is logged, so state must not be null or GetType
            // throws.
            _logger.LogDebug("Changing KFI profile state to " + state.GetType().FullName);
            // Execute reads this property again after each action, so a change made here during an
            // action decides the result of that same call.
            State = state;
        }

        /// <inheritdoc />
        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction profile_action_param = null)
        {
            var kfi_context = State.KfiContext;
            // A null action stays null after the cast. A non-null action that does not implement
            // IKfiProfileAction throws InvalidCastException.
            var profile_action = (IKfiProfileAction)profile_action_param;
            // The context is built from the KFI of the state current before dispatch.
            var profile_context = CreateProfileContext(context);
            // A null action means a plain processing pass with no user input.
            if (profile_action == null)
            {
                await State.Process(profile_context);
            }
            else
            {
                // Each action type goes to the state method of the same name, with the action cast
                // to its concrete class. An action whose Type does not match its class throws
                // InvalidCastException here.
                switch (profile_action.Type)
                {
                    case KfiProfileActionTypes.AbortProfiling:
                        await State.Abort(profile_context, (AbortProfilingAction)profile_action);
                        break;
                    case KfiProfileActionTypes.BrowseForValue:
                        await State.BrowseForValue(profile_context, (BrowseForValueAction)profile_action);
                        break;
                    case KfiProfileActionTypes.DeleteDocument:
                        await State.DeleteDocument(profile_context, (DeleteDocumentAction)profile_action);
                        break;
                    case KfiProfileActionTypes.EmailDocument:
                        await State.EmailDocument(profile_context, (EmailDocumentAction)profile_action);
                        break;
                    case KfiProfileActionTypes.MoveToField:
                        await State.MoveToField(profile_context, (MoveToFieldAction)profile_action);
                        break;
                    case KfiProfileActionTypes.NextField:
                        await State.NextField(profile_context, (NextFieldAction)profile_action);
                        break;
                    case KfiProfileActionTypes.RecogniseAdhocZone:
                        await State.RecogniseAdhocZone(profile_context, (RecogniseAdhocZoneAction)profile_action);
                        break;
                    case KfiProfileActionTypes.RedirectDocument:
                        await State.RedirectDocument(profile_context, (RedirectDocumentAction)profile_action);
                        break;
                    case KfiProfileActionTypes.ResetField:
                        await State.ResetField(profile_context, (ResetFieldAction)profile_action);
                        break;
                    case KfiProfileActionTypes.EnsureFieldsInitialised:
                        await State.EnsureFieldsInitialised(profile_context, (EnsureFieldsInitialisedAction)profile_action);
                        break;
                    case KfiProfileActionTypes.SubmitDocument:
                        await State.SubmitDocument(profile_context, (SubmitDocumentAction)profile_action);
                        break;
                    case KfiProfileActionTypes.SwitchKfi:
                        await State.SwitchKfi(profile_context, (SwitchKfiAction)profile_action);
                        break;
                    case KfiProfileActionTypes.ToggleOmrValue:
                        await State.ToggleOmrValue(profile_context, (ToggleOmrValueAction)profile_action);
                        break;
                    case KfiProfileActionTypes.DocumentModified:
                        await State.DocumentModified(profile_context, (DocumentModifiedAction)profile_action);
                        break;
                    // An action type not listed above is treated as if no action had been given.
                    default:
                        await State.Process(profile_context);
                        break;
                }
            }

            // State is read again after the awaited call, so kfi and the switch below use the
            // state current after the action, not the one that handled it.
            var kfi = State.Kfi;
            switch (State)
            {
                // A deleted document is complete. Its output file details come from the state's
                // DocumentResult, the KFI is reported by Uid and Name, and DeletedOrRedirected is
                // set.
                case DeletedState deleted_state:
                    return new OutputManagerResult
                    {
                        Outcome = OutputManagerOutcome.Complete,
                        OutputFile = new OutputFileInfo
                        {
                            Path = deleted_state.DocumentResult.OutputFile,
                            FileSize = deleted_state.DocumentResult.OutputFileSize,
                            PageCount = deleted_state.DocumentResult.OutputPageCount
                        },
                        KfiReference = new NamedObjectReference<KfiConfiguration>
                        {
                            Uid = kfi.Meta.Uid,
                            Name = kfi.Name
                        },
                        DeletedOrRedirected = true
                    };
                // A redirected document produces the same shape of result as a deleted one,
                // including DeletedOrRedirected = true.
                case RedirectedState redirected_state:
                    return new OutputManagerResult
                    {
                        Outcome = OutputManagerOutcome.Complete,
                        OutputFile = new OutputFileInfo
                        {
                            Path = redirected_state.DocumentResult.OutputFile,
                            FileSize = redirected_state.DocumentResult.OutputFileSize,
                            PageCount = redirected_state.DocumentResult.OutputPageCount
                        },
                        KfiReference = new NamedObjectReference<KfiConfiguration>
                        {
                            Uid = kfi.Meta.Uid,
                            Name = kfi.Name
                        },
                        DeletedOrRedirected = true
                    };
                // A submitted document also carries the DocumentReferences from its
                // DocumentResult, and DeletedOrRedirected keeps its default of false.
                case SubmittedState submitted_state:
                    return new OutputManagerResult
                    {
                        Outcome = OutputManagerOutcome.Complete,
                        DocumentReferences = submitted_state.DocumentResult.DocumentReferences,
                        OutputFile = new OutputFileInfo
                        {
                            Path = submitted_state.DocumentResult.OutputFile,
                            FileSize = submitted_state.DocumentResult.OutputFileSize,
                            PageCount = submitted_state.DocumentResult.OutputPageCount
                        },
                        KfiReference = new NamedObjectReference<KfiConfiguration>
                        {
                            Uid = kfi.Meta.Uid,
                            Name = kfi.Name
                        }
                    };
                // Any other state, for example the initial ProcessState after a plain pass,
                // returns Keep with no output file or KFI reference, so the document stays for
                // further profiling.
                default:
                    return new OutputManagerResult
                    {
                        Outcome = OutputManagerOutcome.Keep
                    };
            }
        }

        /// <summary>
        /// Create a profile context from a document execution context.
        /// </summary>
        /// <param name="context">The document execution context.</param>
        /// <returns>A profile context.</returns>
        private IProfileContext CreateProfileContext(IOutputDocumentExecutionContext context)
        {
            // Guid.Parse throws FormatException if the KFI Uid is not a valid GUID. The parsed
            // value keys the KFI's batch properties.
            var kfi_guid = Guid.Parse(State.Kfi.Meta.Uid);
            var batch_properties_for_kfi = context.BatchContext.GetOrCreateBatchPropertiesForKfi(kfi_guid);
            // ExtendedProperties must be a DocumentExtendedProperties here. Its count of output
            // states becomes OutputTargetCount.
            var output_state_count = (context.Document.ExtendedProperties as DocumentExtendedProperties).OutputStates.Count;

            // Settings that belong to this target (AllowChangeOfKfi, AvailableKfiNames) are
            // combined with values taken from the current document call. OwnerWindow is null when
            // the window value is not a WinForms IWin32Window.
            return new ProfileContext
            {
                AllowChangeOfKfi = AllowChangeOfKfi,
                AppContext = context.AppContext,
                EventNotifier = context.EventNotifier,
                AvailableKfiNames = AvailableKfiNames,
                BatchPropertiesForKfi = batch_properties_for_kfi,
                CancellationToken = context.CancellationToken,
                DocumentGuid = context.DocumentGuid,
                OutputTargetCount = output_state_count,
                DocumentOutputState = context.DocumentOutputState,
                Job = context.Job,
                ProfileViewManager = context.Job.ProfileViewManager,
                OwnerWindow = context.OwnerWindow.Value as System.Windows.Forms.IWin32Window,
                OutputTarget = this
            };
        }

        #region -- IOutputManagerFinaliseDocumentHandler --

        /// <inheritdoc />
        public void FinaliseDocument(Job job)
        {
            // This tells the job's profile view manager that submission for the document has
            // completed.
            job.ProfileViewManager.SubmitCompleted();
        }

        #endregion
    }
}
