/*
 * Drives KFI profiling of a document as a state machine, acting as the output manager the job
 * pipeline calls. Each Execute call builds a profile context, sends the user's action (or a plain
 * Process step when there is none) to the current IKfiProfileState, then checks which state is
 * current afterwards. Deleted, redirected and submitted states end the document with a Succeeded
 * result; any other state returns Continue while the document is still in progress. The profile
 * context carries this manager, so state handlers can reach it, and SetState replaces the current
 * state.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Contexts.Extensions;
using PriraTor.Core.Documents.Models;
using PriraTor.Core.Email;
using PriraTor.Core.Jobs;
using PriraTor.Core.Jobs.Contexts;
using PriraTor.Core.Jobs.Managers;
using PriraTor.Core.Jobs.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Integrations.Models;
using PriraTor.Kfis.Models;
using PriraTor.Desktop.Jobs.Kfis;
using PriraTor.Desktop.Jobs.Kfis.Actions;
using PriraTor.Desktop.Jobs.Kfis.States;
using PriraTor.Desktop.Jobs.Managers;
using PriraTor.Core.Kfis.Contexts;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class OutputToKfiManager : IOutputManager, IOutputManagerFinaliseDocumentHandler
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Copied into each profile context built by CreateProfileContext.
        /// </summary>
        public bool AllowChangeOfKfi { get; }

        public IReadOnlyList<string> AvailableKfiNames { get; }

        /// <summary>
        /// The current profile state; it starts as ProcessState and changes only through SetState.
        /// </summary>
        public IKfiProfileState State { get; private set; }

        public OutputToKfiManager(KfiConfiguration kfi, KfiContext kfi_context, bool allow_change_of_kfi, 
                                  IReadOnlyList<string> available_kfi_names, IMemoryServices memory_services, 
                                  ILogger logger)
        {
            _logger = logger;
            AllowChangeOfKfi = allow_change_of_kfi;
            AvailableKfiNames = available_kfi_names;

            // Every session starts in ProcessState built from the given KFI configuration and
            // context; the memory services are handed only to that state.
            SetState(new ProcessState(kfi, kfi_context, memory_services, logger));
        }

        #region Public methods

        public void SetState(IKfiProfileState state)
        {
            // Logs each state change at debug level by the new state's full type name, which makes
            // the profiling flow traceable.
            _logger.LogDebug("Changing KFI profile state to " + state.GetType().FullName);

            State = state;
        }

        public async Task<OutputManagerResult> Execute(IOutputDocumentExecutionContext context, IProfileUserAction profile_action_param = null)
        {
            var kfi_context = this.State.KfiContext;
            // profile_action_param must be null or an IKfiProfileAction; any other type makes this
            // cast throw InvalidCastException.
            var profile_action = (IKfiProfileAction)profile_action_param;

            // Built before dispatch from the current State's KFI, so it reflects the KFI in force
            // when the action arrives.
            var profile_context = CreateProfileContext(context);

            if (profile_action != null)
            {
                // Each action is cast to the concrete class matching its Type before the state
                // method is called; if Type and the object's class disagree, the cast throws
                // InvalidCastException.
                switch (profile_action.Type)
                {
                    case KfiProfileActionTypes.AbortProfiling: await State.Abort(profile_context, (AbortProfilingAction)profile_action); break;
                    case KfiProfileActionTypes.BrowseForValue: await State.BrowseForValue(profile_context, (BrowseForValueAction)profile_action); break;
                    case KfiProfileActionTypes.DeleteDocument: await State.DeleteDocument(profile_context, (DeleteDocumentAction)profile_action); break;
                    case KfiProfileActionTypes.EmailDocument: await State.EmailDocument(profile_context, (EmailDocumentAction)profile_action); break;
                    case KfiProfileActionTypes.MoveToField: await State.MoveToField(profile_context, (MoveToFieldAction)profile_action); break;
                    case KfiProfileActionTypes.NextField: await State.NextField(profile_context, (NextFieldAction)profile_action); break;
                    case KfiProfileActionTypes.RecogniseAdhocZone: await State.RecogniseAdhocZone(profile_context, (RecogniseAdhocZoneAction)profile_action); break;
                    case KfiProfileActionTypes.RedirectDocument: await State.RedirectDocument(profile_context, (RedirectDocumentAction)profile_action); break;
                    case KfiProfileActionTypes.ResetField: await State.ResetField(profile_context, (ResetFieldAction)profile_action); break;
                    case KfiProfileActionTypes.EnsureFieldsInitialised: await State.EnsureFieldsInitialised(profile_context, (EnsureFieldsInitialisedAction)profile_action); break;
                    case KfiProfileActionTypes.SubmitDocument: await State.SubmitDocument(profile_context, (SubmitDocumentAction)profile_action); break;
                    case KfiProfileActionTypes.SwitchKfi: await State.SwitchKfi(profile_context, (SwitchKfiAction)profile_action); break;
                    case KfiProfileActionTypes.ToggleOmrValue: await State.ToggleOmrValue(profile_context, (ToggleOmrValueAction)profile_action); break;
                    case KfiProfileActionTypes.DocumentModified: await State.DocumentModified(profile_context, (DocumentModifiedAction)profile_action); break;
                    // Unrecognised action types fall back to an ordinary processing step, the same
                    // as when there is no action.
                    default:
                        await State.Process(profile_context);
                        break;
                }
            }
            else
            {
                await State.Process(profile_context);
            }

            // Read after the await because the handler may have replaced State, and the result
            // must name the KFI now in effect.
            var kfi = this.State.Kfi;

            // Check if document has ended
            switch (State)
            {
                // Deleted and redirected documents still report Succeeded, flagged
                // DeletedOrRedirected so callers can tell them apart from a submit; they return no
                // document references.
                case DeletedState deleted:
                    return new OutputManagerResult
                    {
                        Outcome = OutputManagerOutcome.Succeeded,
                        OutputFile = new OutputFileInfo
                        {
                            Path = deleted.DocumentResult.OutputFile,
                            FileSize = deleted.DocumentResult.OutputFileSize,
                            PageCount = deleted.DocumentResult.OutputPageCount
                        },
                        KfiReference = new NamedObjectReference<KfiConfiguration>
                        {
                            Uid = kfi.Meta.Uid,
                            Name = kfi.Name
                        },
                        DeletedOrRedirected = true
                    };
                case RedirectedState redirected:
                    return new OutputManagerResult
                    {
                        Outcome = OutputManagerOutcome.Succeeded,
                        OutputFile = new OutputFileInfo
                        {
                            Path = redirected.DocumentResult.OutputFile,
                            FileSize = redirected.DocumentResult.OutputFileSize,
                            PageCount = redirected.DocumentResult.OutputPageCount
                        },
                        KfiReference = new NamedObjectReference<KfiConfiguration>
                        {
                            Uid = kfi.Meta.Uid,
                            Name = kfi.Name
                        },
                        DeletedOrRedirected = true
                    };
                // Only a submitted document returns the document references held in its result.
                case SubmittedState submitted:
                    {
                        return new OutputManagerResult
                        {
                            Outcome = OutputManagerOutcome.Succeeded,
                            DocumentReferences = submitted.DocumentResult.DocumentReferences,
                            OutputFile = new OutputFileInfo
                            {
                                Path = submitted.DocumentResult.OutputFile,
                                FileSize = submitted.DocumentResult.OutputFileSize,
                                PageCount = submitted.DocumentResult.OutputPageCount
                            },
                            KfiReference = new NamedObjectReference<KfiConfiguration>
                            {
                                Uid = kfi.Meta.Uid,
                                Name = kfi.Name
                            }
                        };
                    }
                // Any other state means the document has not ended, so Continue is returned with
                // no output file.
                default:
                    return new OutputManagerResult
                    {
                        Outcome = OutputManagerOutcome.Continue,
                    };
            }
        }

        #endregion

        #region Private methods

        private IProfileContext CreateProfileContext(IOutputDocumentExecutionContext context)
        {
            // Guid.Parse throws FormatException if the current KFI's Uid is not a valid GUID
            // string.
            var kfi_uid = System.Guid.Parse(State.Kfi.Meta.Uid);

            // Batch properties are fetched or created per KFI Uid, so each KFI keeps its own set
            // within the batch. Document.ExtendedProperties must be a DocumentExtendedProperties,
            // otherwise the 'as' cast yields null and reading OutputStates throws. OutputManager
            // is set to this manager so that states can reach it.
            return new ProfileContext
            {
                AllowChangeOfKfi = AllowChangeOfKfi,
                AppContext = context.AppContext,
                EventNotifier = context.EventNotifier,
                AvailableKfiNames = AvailableKfiNames,
                BatchPropertiesForKfi = context.BatchContext.GetOrCreateBatchPropertiesForKfi(kfi_uid),
                CancellationToken = context.CancellationToken,
                DocumentGuid = context.DocumentGuid,
                OutputTargetCount = (context.Document.ExtendedProperties as DocumentExtendedProperties).OutputStates.Count,
                DocumentOutputState = context.DocumentOutputState,
                JobContext = context.JobContext,
                ProfileViewManager = context.JobContext.ProfileViewManager,
                OwnerWindow = context.OwnerWindow.Value as IWin32Window,
                OutputManager = this,
            };
        }

        #endregion

        /// <summary>
        /// Tells the job's profile view manager that submission has completed.
        /// </summary>
        public void FinaliseDocument(JobContext job_context)
        {
            job_context.ProfileViewManager.SubmitCompleted();
        }
    }
}
