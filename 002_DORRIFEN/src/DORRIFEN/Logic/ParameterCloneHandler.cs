/*
 * Writes chosen parameters of a source model into the connected system. The wanted guids are first
 * narrowed to those the source file has, and CloningHelper builds the write list. The state
 * machine is then put into the configurable state, and values go through the GobexHandler: small
 * ones in one bulk write, large ones singly. The optional seat and MIO writers follow, the normal
 * state is requested again, and the counts go to the clone log. The three public entry points
 * differ in which guids they pass and whether non-clonable parameters are included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Core.Logic.ProgrammerAccess;
using Core.Logic.XPAHandler;
using DORRIFEN.DataTypes.Enums.Dialogs;
using DORRIFEN.Dialogs;
using Jalvetia.Econ.Core.Comm;
using Jalvetia.Econ.Core.DataModel;
using Jalvetia.Econ.Core.Utilities.Logging;
using Prism.Services.Dialogs;

namespace DORRIFEN.Logic
{
    /// <summary>
    /// Clones parameter values of a source model (an XPA file) into the connected system, whose
    /// model is the target: the values are checked against the target's limits (CloningHelper),
    /// written with the system in the configurable state, then the seat and MIO configurations
    /// follow through the given writers, and the clone log is stored.
    /// </summary>
    public class ParameterCloneHandler
    {
        /// <summary>
        /// May be null; cloning then writes without any state change.
        /// </summary>
        private readonly IProgrammerStateMachine _stateMachine;
        private readonly ModelRoot _sourceModel;
        private readonly ModelRoot _targetModel;
        /// <summary>
        /// Used only to find the logical master for the log's software version; may be null.
        /// </summary>
        private readonly List<X1NetTopoDevice> _devices;
        /// <summary>
        /// Optional; without it no confirmation is asked.
        /// </summary>
        private readonly INotificationDialogService _notificationDialogService;

        public ParameterCloneHandler(IProgrammerStateMachine stateMachine, ModelRoot sourceModel, ModelRoot targetModel,
            List<X1NetTopoDevice> devices, INotificationDialogService notificationDialogService = null)
        {
            _stateMachine = stateMachine;
            _sourceModel = sourceModel;
            _targetModel = targetModel;
            _devices = devices;
            _notificationDialogService = notificationDialogService;
        }

        /// <summary>
        /// Optional writers that run after the parameter values; a null one skips that step and
        /// leaves the result as it was.
        /// </summary>
        public Func<Task<SystemWritingResponse>> WriteSeatParam { get; set; }

        public Func<Task<SystemWritingResponse>> WriteMioConfiguration { get; set; }

        /// <summary>
        /// Clones the parameters of the target's menu nodes, with the seat and MIO configurations,
        /// once the user confirmed which parameters may be overridden; true when all was written.
        /// </summary>
        public async Task<bool> WriteMetaDataToDevice(List<MenuModelNode> targetNodes, Window owner, string accessLevelInfo)
        {
            // Starts true, so without a dialog service the clone goes ahead; only a result other
            // than Yes, reported by the callback before the check, stops it.
            bool confirmed = true;
            _notificationDialogService?.ShowNotificationDialog(NotificationType.Confirmation, accessLevelInfo, NotificationDialogButton.YesNo,
                result => confirmed = result.Result == ButtonResult.Yes);
            if (!confirmed)
            {
                return false;
            }

            // Non-clonable parameters are left out here, while seat and MIO are cloned.
            return await WriteParametersAsync(Guids(targetNodes), false, true, true);
        }

        /// <summary>
        /// Clones the parameters of a patch file.
        /// </summary>
        public Task DoWritePatchParameters(List<BaseParameter> parameters, bool includeNonClonable, bool cloneSeat, bool cloneMio, Window owner)
        {
            // Null entries are dropped; the guids are passed as given, with duplicates kept.
            return WriteParametersAsync(parameters.Where(parameter => parameter != null).Select(parameter => parameter.Guid), includeNonClonable, cloneSeat, cloneMio);
        }

        /// <summary>
        /// Clones all parameters of the menu nodes, non-clonable ones too (factory defaults), and waits until done.
        /// </summary>
        public void DoWriteParameter(List<MenuModelNode> nodes, Window owner)
        {
            // The async work runs on a pool thread, so its awaits don't resume on the caller's
            // SynchronizationContext, and blocking here with GetResult does not wait on the
            // blocked thread itself; exceptions surface to the caller.
            Task.Run(() => WriteParametersAsync(Guids(nodes), true, true, true)).GetAwaiter().GetResult();
        }

        private static IEnumerable<uint> Guids(IEnumerable<MenuModelNode> nodes)
        {
            // Null nodes give no guids; Distinct keeps each guid once when several nodes hold the
            // same parameter.
            return (nodes ?? Enumerable.Empty<MenuModelNode>()).SelectMany(node => node.GetAllParameters()).Select(parameter => parameter.Guid).Distinct();
        }

        private static List<BaseParameter> Parameters(ModelRoot model)
        {
            // References that aren't a BaseParameter are dropped.
            return model.GetAllparamGuids().Select(guid => model.GetParameterRef(guid) as BaseParameter).Where(parameter => parameter != null).ToList();
        }

        private async Task<bool> WriteParametersAsync(IEnumerable<uint> guids, bool includeNonClonable, bool cloneSeat, bool cloneMio)
        {
            var gobex = GobexHandler.GetInstance();
            // Checked before the log is reset or the state changes, so nothing is touched without
            // a connection and both models.
            if (gobex == null || _sourceModel == null || _targetModel == null)
            {
                EconLogger.Log.Error("Cloning needs a connected system and a source file.");
                return false;
            }

            CloningLogger.ResetLog();
            var sourceParameters = Parameters(_sourceModel);
            // Example: guids 5, 7 and 9 with only 5 and 9 in the source give a list of two, which
            // the log records as parameters to clone.
            var guidList = guids.Where(guid => sourceParameters.Any(parameter => parameter.Guid == guid)).ToList();
            var cloneList = CloningHelper.PrepareCloningList(guidList, sourceParameters, Parameters(_targetModel), includeNonClonable);

            // Returns before the try, so a refused state change neither writes anything nor calls
            // EnterStateNormal.
            if (_stateMachine != null && !_stateMachine.EnterStateConfigurable())
            {
                EconLogger.Log.Error("Cloning: the system did not enter the configurable state.");
                return false;
            }

            bool ok;
            try
            {
                ok = true;
                var smallValues = cloneList.Where(parameter => !IsLarge(parameter)).ToList();
                if (smallValues.Count > 0)
                {
                    // The bulk write reports through a callback; the completion source makes that
                    // awaitable and is true only with no error, no cancel and a boxed true result.
                    var written = new TaskCompletionSource<bool>();
                    await gobex.DoWriteGobexBulkValuesAsync(smallValues, null,
                        (sender, args) => written.TrySetResult(args.Error == null && !args.Cancelled && args.Result is true));
                    ok = await written.Task;
                }

                // Large values go one at a time (device memory).
                foreach (var parameter in cloneList.Where(IsLarge))
                {
                    await gobex.DoWriteGobexValueAsync(parameter);
                }

                // Each later step runs only while everything before it succeeded.
                if (ok && cloneSeat && WriteSeatParam != null)
                {
                    ok = await WriteSeatParam() == SystemWritingResponse.Success;
                }

                if (ok && cloneMio && WriteMioConfiguration != null)
                {
                    ok = await WriteMioConfiguration() == SystemWritingResponse.Success;
                }
            }
            finally
            {
                // Runs on success, failure or exception, so the normal state is requested whenever
                // the configurable state was entered.
                _stateMachine?.EnterStateNormal();
            }

            // Reached only when no exception escaped; e.g. 2 guids found in the source and 1
            // parameter returned by the helper are logged as 2 and 1.
            WriteLog(guidList.Count, cloneList.Count);
            return ok;
        }

        private static bool IsLarge(BaseParameter parameter)
        {
            // string2048 and file_long2048 values count as large.
            return parameter.DataType is ParameterDataType.string2048 or ParameterDataType.file_long2048;
        }

        private void WriteLog(int paramsToClone, int paramsCloned)
        {
            // Null devices or no logical master give an empty version string; otherwise it is
            // Major.Minor, e.g. 3.12.
            var master = _devices?.GetLogicalMaster();
            try
            {
                CloningLogger.WriteOwnerDetailFile(new OwnerDetails
                {
                    Time = DateTime.Now,
                    Programmer = EconEnvironment.GetApplicationInfo,
                    ProgrammerSwVersion = EconEnvironment.GetVersionsInfo,
                    ParamsToClone = (uint)paramsToClone,
                    ParamsCloned = (uint)paramsCloned,
                    SystemLmSwVersion = master?.MainApplicationSwVersion == null ? string.Empty
                        : $"{master.MainApplicationSwVersion.Major}.{master.MainApplicationSwVersion.Minor}",
                    ProgrammerAccessLevel = ApplicationStettingsProvider.ApplicationSettings?.AccessLevel ?? default
                });
                CloningLogger.WriteLogFiles();
            }
            catch (Exception ex)
            {
                // A log failure is only logged, so the clone's result stays as computed.
                EconLogger.Log.Error(ex, "Unable to write cloning logfiles");
            }
        }
    }
}
